using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Web;
using System.Web.Hosting;
using Albelio.Core.Data;
using Albelio.Core.Domain.Tasks;
using Albelio.Core.Infrastructure;
using Albelio.Core.Infrastructure.DependencyManagement;
using Albelio.Services.Logging;
using Autofac;

namespace Albelio.Services.Tasks
{
    /// <summary>
    /// Runs the scheduled tasks: each enabled ScheduleTask row on a thread of its own, whenever it comes due (its last
    /// start a period ago or more); a task that fails is logged and the others go on
    /// </summary>
    public partial class TaskManager
    {
        public static TaskManager Instance { get; } = new TaskManager();

        protected virtual IContainer Container => EngineContext.Current.ContainerManager.Container;

        /// <summary>
        /// Starts a thread for each enabled scheduled task
        /// </summary>
        public virtual void Start()
        {
            using (var scope = Container.BeginLifetimeScope())
                foreach (var scheduleTask in scope.Resolve<IRepository<ScheduleTask>>().Table.Where(t => t.Enabled).ToList())
                {
                    var id = scheduleTask.Id;
                    new Thread(() => Run(id)) { IsBackground = true, Name = scheduleTask.Name }.Start();
                }
        }

        /// <summary>
        /// Runs a task each time it comes due, as long as its row is enabled
        /// </summary>
        protected virtual void Run(int scheduleTaskId)
        {
            while (true)
            {
                ScheduleTask scheduleTask;
                using (var scope = Container.BeginLifetimeScope())
                    scheduleTask = scope.Resolve<IRepository<ScheduleTask>>().GetById(scheduleTaskId);
                if (scheduleTask == null || !scheduleTask.Enabled)
                    return;

                var wait = (scheduleTask.LastStartUtc ?? DateTime.MinValue).AddSeconds(Math.Max(scheduleTask.Seconds, 1)) - DateTime.UtcNow;
                if (wait > TimeSpan.Zero)
                    Thread.Sleep(wait < TimeSpan.FromDays(1) ? wait : TimeSpan.FromDays(1));
                else
                    RunTask(scheduleTask);
            }
        }

        /// <summary>
        /// Runs a scheduled task in a lifetime scope of its own, recording its last start, end and success;
        /// a failure is logged
        /// </summary>
        public virtual void RunTask(ScheduleTask scheduleTask)
        {
            //the tasks' code maps its files through the request (HttpContext.Current): in the web program a task runs in a
            //request of its own, as on a platform whose tasks are run by a request
            var ownRequest = HttpContext.Current == null && HostingEnvironment.IsHosted;
            if (ownRequest)
                HttpContext.Current = new HttpContext(new SimpleWorkerRequest("", "", TextWriter.Null));
            using (var scope = Container.BeginLifetimeScope())
            {
                ContainerManager.TaskScope = scope;
                var repository = scope.Resolve<IRepository<ScheduleTask>>();
                var row = repository.GetById(scheduleTask.Id);
                row.LastStartUtc = DateTime.UtcNow;
                repository.Update(row);
                try
                {
                    var task = (ITask)scope.Resolve(Type.GetType(row.Type, true));
                    task.Execute();
                    row.LastSuccessUtc = DateTime.UtcNow;
                }
                catch (Exception exc)
                {
                    scope.Resolve<ILogger>().Error(string.Format("Error while running the '{0}' schedule task. {1}", row.Name, exc.Message), exc);
                }
                finally
                {
                    row.LastEndUtc = DateTime.UtcNow;
                    repository.Update(row);
                    ContainerManager.TaskScope = null;
                    if (ownRequest)
                        HttpContext.Current = null;
                }
            }
        }
    }
}
