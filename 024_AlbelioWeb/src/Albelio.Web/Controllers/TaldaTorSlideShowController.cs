/*
 * Renders the homepage slideshow partial for one picture position. The position is stored in
 * ViewBag for the view and also passed to the slideshow model factory, which returns the published
 * slides for that position.
 */
using Albelio.Services.Localization;
using Albelio.Web.Factories;
using Albelio.Web.Framework.Security;
using System.Web;
using System.Web.Mvc;

namespace Albelio.Web.Controllers
{
    public partial class SlideshowController : BasePublicController
    {
        #region Fields
        private readonly ISlideshowModelFactory _slideshowModelFactory;

        #endregion

        #region Ctor

        public SlideshowController(ISlideshowModelFactory slideshowModelFactory
            )
        {
            _slideshowModelFactory = slideshowModelFactory;
        }

        #endregion

        #region Slideshow
        /// <summary>
        /// positionpicture is a non-nullable int with no default, so MVC rejects a request that
        /// omits it.
        /// </summary>
        public ActionResult HomePicture(int positionpicture)
        {
            // The partial view can read the position from ViewBag as well as from the model.
            ViewBag.Positionpicture = positionpicture;
            var model = _slideshowModelFactory.GetAllSlideshowPublish(positionpicture);
            return PartialView(model);

        }
        #endregion

    }

}
