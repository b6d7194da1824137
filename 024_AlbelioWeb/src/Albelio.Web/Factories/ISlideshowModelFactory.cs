/*
 * Declares one factory method that takes the integer positionpicture and returns a list of
 * slideshow models.
 */
using System.Collections.Generic;
using Albelio.Web.Models.Slideshow;

namespace Albelio.Web.Factories
{
    public partial interface ISlideshowModelFactory 
    {
        IList<SlideshowModel> GetAllSlideshowPublish(int positionpicture);
    }
}
