using System.Collections.Generic;

namespace Albelio.Services.Customers
{
    /// <summary>
    /// The result of a password change: succeeded when it has no errors
    /// </summary>
    public class ChangePasswordResult
    {
        public IList<string> Errors { get; } = new List<string>();

        public bool Success => Errors.Count == 0;

        public void AddError(string error)
        {
            Errors.Add(error);
        }
    }
}
