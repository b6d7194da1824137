/*
 * Builds recruitment models for a public list and a detail page, both drawn from the recruitment
 * service. The list is scoped by the working language from the work context, and each item carries
 * its id, short and full text, creation time and an SEO name computed for the record's own
 * language. The detail method looks a record up by id and also fills the meta fields. The
 * constructor stores every injected dependency in readonly fields, and the methods read the
 * service and the work context.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using Albelio.Core;
using Albelio.Core.Caching;
using Albelio.Core.Domain.Media;
using Albelio.Core.Domain.Recruitment;
using Albelio.Core.Domain.Customers;
using Albelio.Services.Helpers;
using Albelio.Services.Media;
using Albelio.Services.Recruitment;
using Albelio.Services.Seo;
using Albelio.Web.Framework.Security.Captcha;
using Albelio.Web.Models.Recruitment;

namespace Albelio.Web.Factories
{
    public class RecruitmentModelFactory : IRecruitmentModelFactory
    {
        #region Fields
        private readonly IRecruitmentService _recruitmentService;
        private readonly IWorkContext _workContext;
        private readonly IStoreContext _storeContext;

        private readonly IPictureService _pictureService;
        private readonly IDateTimeHelper _dateTimeHelper;
        private readonly ICacheManager _cacheManager;
        private readonly MediaSettings _mediaSettings;
        private readonly RecruitmentSettings _recruitmentSettings;
        private readonly CustomerSettings _customerSettings;
        private readonly CaptchaSettings _captchaSettings;
        #endregion

        #region Constructors

        public RecruitmentModelFactory(IRecruitmentService recruitmentService,
            IWorkContext workContext,IStoreContext storeContext,
            IPictureService pictureService,
            IDateTimeHelper dateTimeHelper,
            ICacheManager cacheManager,
            MediaSettings mediaSettings, 
            RecruitmentSettings recruitmentSettings,
            CustomerSettings customerSettings,
            CaptchaSettings captchaSettings)
        {
            this._recruitmentService = recruitmentService;
            this._workContext = workContext;
            this._storeContext = storeContext;
            this._pictureService = pictureService;
            this._dateTimeHelper = dateTimeHelper;
            this._cacheManager = cacheManager;
            this._mediaSettings = mediaSettings;
            this._recruitmentSettings = recruitmentSettings;
            this._customerSettings = customerSettings;
            this._captchaSettings = captchaSettings;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Never returns null. An empty list stands in when the service returns null.
        /// </summary>
        public virtual IList<RecruitmentItemModel> GetAllRecruitmentItemListModel()
        {
            var items = this._recruitmentService.GetAllRecruitmentPublic(this._workContext.WorkingLanguage.Id);

            if(items!=null)
            {
                // SeName is computed for each record's own LanguageId, not the working language.
                // Like the other fields, it is computed only when ToList runs this deferred
                // projection.
                var model = items.Select(x => new RecruitmentItemModel()
                {
                    Id = x.Id,
                    Title = x.Title,
                    Full = x.Full,
                    Short = x.Short,
                    SeName = x.GetSeName(x.LanguageId, true, false),
                    CreatedOn = x.CreatedOnUtc
                });

                return model.ToList();
            }
            else
            {
                return new List<RecruitmentItemModel>();
            }
        }

        /// <summary>
        /// Ids below 1 return null without a service call; for example, id 0 gives null
        /// immediately. A valid id with no matching record also gives null. The lookup uses the id
        /// alone, not the working language.
        /// </summary>
        public virtual RecruitmentItemModel GetRecruitmentPulishById(int id)
        {
            if (id < 1)
                return null;

            var item = this._recruitmentService.GetRecruitmentById(id);

            if(item!=null)
            {
                // Unlike the list items, this model carries the meta description, keywords and
                // title. CreatedOn keeps the stored UTC value.
                var model = new RecruitmentItemModel()
                {
                    Title = item.Title,
                    Full = item.Full,
                    MetaDescription = item.MetaDescription,
                    MetaKeywords = item.MetaKeywords,
                    MetaTitle = item.MetaTitle,
                    Short = item.Short,
                    SeName = item.GetSeName(item.LanguageId, true, false),
                    CreatedOn = item.CreatedOnUtc
                };
                return model;
            }
            else
                return null;
        }

        #endregion

    }
}
