using System.Threading.Tasks;
using Albelio.Core.Domain.Catalog;

namespace Albelio.Plugin.Misc.Punchout.Services
{
    /// <summary>
    /// Finds the shop's products and categories for the ERP's items
    /// </summary>
    public interface ICatalogueService
    {
        Task<Product> FindProductAsync(string productId, string sku);

        Task<int> GetCategoryIdAsync(Product product);
    }
}
