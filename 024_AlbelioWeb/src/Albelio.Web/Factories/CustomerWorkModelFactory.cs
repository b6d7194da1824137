/*
 * Builds the list of published customer work entries for the current working language. Each entry
 * from the customer work service becomes a view model with its link, its title and a picture URL
 * that the picture service resolves from the entry's picture id. A null result from the service
 * yields an empty list, so callers always receive a list.
 */
using Albelio.Core;
using Albelio.Core.Caching;
using Albelio.Core.Domain.Media;
using Albelio.Services.CustomerWork;
using Albelio.Services.Media;
using Albelio.Web.Models.CustomerWork;
using System.Collections.Generic;
using System.Linq;

namespace Albelio.Web.Factories
{
    public class CustomerWorkModelFactory : ICustomerWorkModelFactory
    {
        #region Fields

        private readonly ICustomerWorkService _customerWorkService;
        private readonly IPictureService _pictureService;
        private readonly ICacheManager _cacheManager;
        private readonly IWorkContext _workContext;

        #endregion

        #region Constructors

        public CustomerWorkModelFactory(ICustomerWorkService customerWorkService, IPictureService pictureService , ICacheManager cacheManager , IWorkContext workContext)
        {
            _customerWorkService = customerWorkService;
            _pictureService = pictureService;
            _cacheManager = cacheManager;
            this._workContext = workContext;
        }


        #endregion

        #region Methods

        /// <summary>
        /// Prepare customer work list model
        /// </summary>
        /// <returns>Customer work list model</returns>
        public virtual IList<CustomerWorkModel> GetAllCustomerWorkPublish()
        {
            // Only the working language id is passed; the service decides which entries count as
            // published.
            var customerWork= _customerWorkService.GetAllCustomerWorkPublish(_workContext.WorkingLanguage.Id);
            if (customerWork != null)
            {
                var models = customerWork.Select(x => new CustomerWorkModel
                {
                    LinkUrl = x.LinkUrl,
                    Title=x.Title,
                    UrlImage= _pictureService.GetPictureUrl(_pictureService.GetPictureById(x.PictureId)), 
                }
                );
                // ToList runs the deferred Select here, so every picture lookup happens during
                // this call, with one GetPictureById and one GetPictureUrl call per entry.
                return models.ToList();
            }
            else
            {
                return new List<CustomerWorkModel>();
            }
        }



        #endregion
    }
}
