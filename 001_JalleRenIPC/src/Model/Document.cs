/*
 * A serializable description of a document exchanged over the channels, with a check that its
 * required fields are present.
 */
using System.Runtime.Serialization;

namespace JalleRenIPC.Model
{
    [DataContract]
    public class Document
    {
        [DataMember]
        public string Id { get; set; }

        [DataMember]
        public string Provider { get; set; }

        [DataMember]
        public string ServiceType { get; set; }

        [DataMember]
        public string Title { get; set; }

        [DataMember]
        public string Extension { get; set; }

        [DataMember]
        public int? MaterialId { get; set; }

        [DataMember]
        public string MaterialTypeEnum { get; set; }

        [DataMember]
        public string PaperTypeEnum { get; set; }

        [DataMember]
        public bool CanTest { get; set; }

        public bool IsValid()
        {
            // The document is invalid when any of Id, Provider, ServiceType, Title, Extension or
            // MaterialTypeEnum is null or whitespace, or when Id is exactly "0". MaterialId,
            // PaperTypeEnum and CanTest are not checked.
            return !(string.IsNullOrWhiteSpace(Id) || Id == "0" || string.IsNullOrWhiteSpace(Provider) ||
                   string.IsNullOrWhiteSpace(ServiceType) ||
                   string.IsNullOrWhiteSpace(Title) || string.IsNullOrWhiteSpace(Extension) ||
                   string.IsNullOrWhiteSpace(MaterialTypeEnum));
        }
    }
}
