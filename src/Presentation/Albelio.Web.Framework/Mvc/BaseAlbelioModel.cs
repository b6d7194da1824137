namespace Albelio.Web.Framework.Mvc
{
    /// <summary>
    /// Base model
    /// </summary>
    public partial class BaseAlbelioModel
    {
    }

    /// <summary>
    /// Base model of an entity
    /// </summary>
    public partial class BaseAlbelioEntityModel : BaseAlbelioModel
    {
        public virtual int Id { get; set; }
    }
}
