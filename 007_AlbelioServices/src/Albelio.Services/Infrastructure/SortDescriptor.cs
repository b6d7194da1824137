/*
 * Plain data holder that pairs two settable strings, Field and Dir, without validating either.
 */
namespace Albelio.Services.Infrastructure
{
    public class SortDescriptor
    {
        public string Field { get; set; }

        public string Dir { get; set; }
    }
}
