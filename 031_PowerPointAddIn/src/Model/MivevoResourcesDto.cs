/*
 * Carries one platform resource's fields: title and extension, update time, download count, price
 * with its Currency, and the Category enum next to the CategoryV4 string fields.
 */
using PowerPointAddIn.Model.Enum;

namespace PowerPointAddIn.Model
{
    /// <summary>
    /// 平台资源
    /// </summary>
    public class MivevoResourcesDto
    {
        public long ArchiveId { get; set; }

        public string Title { get; set; }

        public string Extension { get; set; }

        public string TypeByExtension { get; set; }

        public string UpdateTimeDt { get; set; }

        public int DownloadTimes { get; set; }

        public double Price { get; set; }

        public EnumCurrency Currency { get; set; }

        public EnumResourceType Category { get; set; }

        public string CategoryNameV4 { get; set; }

        public string CategoryV4 { get; set; }

        public string AssetType { get; set; }
    }
}
