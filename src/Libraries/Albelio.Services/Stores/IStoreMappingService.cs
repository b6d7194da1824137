namespace Albelio.Services.Stores
{
    /// <summary>
    /// Store mapping service (the program runs one store: nothing is limited to stores)
    /// </summary>
    public partial interface IStoreMappingService
    {
    }
}
