/*
 * Data contract for a window's position and size, with all four values serialized as doubles.
 */
using System.Runtime.Serialization;

namespace JalleRen.IPC.Model
{
    [DataContract]
    public class WindowLocation
    {
        [DataMember]
        public double Top { get; set; }

        [DataMember]
        public double Left { get; set; }

        [DataMember]
        public double Width { get; set; }

        [DataMember]
        public double Height { get; set; }
    }
}
