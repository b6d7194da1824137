/*
 * Static holder for two nested classes, QT8 and QT9, each with a single Name string.
 */
namespace Albelio.Admin.Models.QuyTrinh
{
    public static class QTTCModel
    {
        public class QT8
        {
            public string Name { get; set; }
        }
        public class QT9
        {
            public string Name { get; set; }
        }
    }
}
