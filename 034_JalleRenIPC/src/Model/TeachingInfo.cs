/*
 * Data contract returned by GetTeachingInfo, carrying a single Name field.
 */
using System.Runtime.Serialization;

namespace JalleRen.IPC.Model
{
    [DataContract]
    public class TeachingInfo
    {
        /// <summary>
        /// 课堂名称
        /// </summary>
        [DataMember]
        public string Name { get; set; }
    }
}
