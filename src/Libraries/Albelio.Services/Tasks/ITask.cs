namespace Albelio.Services.Tasks
{
    /// <summary>
    /// A scheduled task: the task manager runs it each time its ScheduleTask row comes due
    /// </summary>
    public partial interface ITask
    {
        void Execute();
    }
}
