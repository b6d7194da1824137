using System.Collections.Generic;

namespace Albelio.Data.Models.CustomerConsent
{
    /// <summary>
    /// Represents the consents of a consent form
    /// </summary>
    public partial class ConsentAttrListModel
    {
        public List<ConsentAttrModel> ConsentAttrList { get; set; }
    }
}
