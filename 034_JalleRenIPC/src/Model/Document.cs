/*
 * Data contract describing a teaching resource passed between the clients, with a check that its
 * required fields are filled.
 */
using System.Runtime.Serialization;

namespace JalleRen.IPC.Model
{
    [DataContract]
    public class Document
    {
        /// <summary>
        /// 源资源ID
        /// </summary>
        [DataMember]
        public string Id { get; set; }

        /// <summary>
        /// 云盘服务上业务ID
        /// </summary>
        [DataMember]
        public string BizId { get; set; }

        /// <summary>
        /// 来源
        /// </summary>
        [DataMember]
        public string Provider { get; set; }

        /// <summary>
        /// 服务类型
        /// </summary>
        [DataMember]
        public string ServiceType { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        [DataMember]
        public string Title { get; set; }

        /// <summary>
        /// 扩展名
        /// </summary>
        [DataMember]
        public string Extension { get; set; }

        /// <summary>
        /// 唯一性Id
        /// 要求不可重复：如果为空，则可以使用ID
        /// </summary>
        [DataMember]
        public string MaterialId { get; set; }

        /// <summary>
        /// 教学资源类型
        /// </summary>
        [DataMember]
        public string MaterialTypeEnum { get; set; }

        /// <summary>
        /// 卷的类型
        /// </summary>
        [DataMember]
        public string PaperTypeEnum { get; set; }

        /// <summary>
        /// 是否支持限时作答
        /// </summary>
        [DataMember]
        public bool CanTest { get; set; }

        public bool IsValid()
        {
            // Valid only when Id, Provider, ServiceType, Title, Extension and MaterialTypeEnum all
            // hold non-whitespace text and Id is not "0". BizId, MaterialId, PaperTypeEnum and
            // CanTest are not checked. Example: Id "0" with every other field set gives false, and
            // Id "12" with Extension " " also gives false.
            bool result = !(string.IsNullOrWhiteSpace(Id) || Id == "0" || string.IsNullOrWhiteSpace(Provider)
                || string.IsNullOrWhiteSpace(ServiceType) || string.IsNullOrWhiteSpace(Title)
                || string.IsNullOrWhiteSpace(Extension) || string.IsNullOrWhiteSpace(MaterialTypeEnum));
            return result;
        }
    }
}
