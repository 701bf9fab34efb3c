/*
 * Data contract carrying the name that GetTeachingInfo returns.
 */
using System.Runtime.Serialization;

namespace JalleRenIPC.Model
{
    [DataContract]
    public class TeachingInfo
    {
        [DataMember]
        public string Name { get; set; }
    }
}
