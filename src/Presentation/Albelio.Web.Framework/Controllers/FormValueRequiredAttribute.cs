/*
 * Lets MVC choose among actions of the same name by which submit button a POST carried.
 * IsValidForRequest checks the configured names against the form each time an action is chosen,
 * and an action that fails the check is dropped for that request.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Web.Mvc;

namespace Albelio.Web.Framework.Controllers
{
    /// <summary>
    /// Selects an action by the submit button posted: a form field of one of the names (Equal), or one starting with them (StartsWith)
    /// </summary>
    public class FormValueRequiredAttribute : ActionMethodSelectorAttribute
    {
        private readonly string[] _submitButtonNames;
        private readonly FormValueRequirement _requirement;

        public FormValueRequiredAttribute(params string[] submitButtonNames) :
            this(FormValueRequirement.Equal, submitButtonNames)
        {
        }

        public FormValueRequiredAttribute(FormValueRequirement requirement, params string[] submitButtonNames)
        {
            this._submitButtonNames = submitButtonNames;
            this._requirement = requirement;
        }

        public override bool IsValidForRequest(ControllerContext controllerContext, MethodInfo methodInfo)
        {
            var form = controllerContext.HttpContext.Request.Form;
            // Equal needs a named field with a non-empty value. StartsWith matches any form key
            // that begins with a name, ignoring case, so "delete-" matches a posted "delete-5".
            // Null keys are skipped, and with no names the action is never chosen.
            return _submitButtonNames.Any(buttonName => _requirement == FormValueRequirement.Equal
                ? !string.IsNullOrEmpty(form[buttonName])
                : form.AllKeys.Any(key => key != null && key.StartsWith(buttonName, StringComparison.InvariantCultureIgnoreCase)));
        }
    }

    public enum FormValueRequirement
    {
        Equal,
        StartsWith
    }
}
