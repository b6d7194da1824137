using Albelio.Web.Framework.Mvc;

namespace Albelio.Admin.Models.OnlineNutritionists
{
    /// <summary>
    /// A specialist as the lists show it; two models of one specialist are equal (the location page takes
    /// the assigned ones out of the available ones)
    /// </summary>
    public class OnlineNutritionistModel : BaseAlbelioEntityModel
    {
        public bool Active { get; set; }

        public int CustomerId { get; set; }

        public string CustomerFirstName { get; set; }

        public string CustomerLastName { get; set; }

        public string CustomerEmail { get; set; }

        public string StartingFrom { get; set; }

        public string FixedRate { get; set; }

        public string CreatedDate { get; set; }

        public override bool Equals(object obj) => obj is OnlineNutritionistModel other && other.Id == Id;

        public override int GetHashCode() => Id;
    }
}
