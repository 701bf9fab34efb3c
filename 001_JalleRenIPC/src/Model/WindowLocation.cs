/*
 * A serializable window position and size, held as top, left, width and height doubles.
 */
using System.Runtime.Serialization;

namespace JalleRenIPC.Model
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
