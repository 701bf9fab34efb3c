/*
 * Plain data holders: a download request with lowercase url and fileName properties, and a
 * selectable operation entry with an icon.
 */
using Newtonsoft.Json;

namespace AlneTro.Model
{
    public class DownloadInputModel
    {
        public string url { get; set; }
        public string fileName { get; set; }
    }

    public class OperationTypeModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string IconUrl { get; set; }
        public bool IsSelected { get; set; }
    }
}
