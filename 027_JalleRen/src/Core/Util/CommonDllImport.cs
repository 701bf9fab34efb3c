/*
 * Declares client and port kinds and DEVMODE, a struct that mirrors the Win32 DEVMODE display and
 * printer settings. Its layout attributes, field order and fixed-size strings decide its byte
 * layout when it is marshaled to native code.
 */
using System.Runtime.InteropServices;
using System.Management;
using System.Windows; 
using JalleRen.Core.Model.Network;
using JalleRen.Core.Helpers;
using JalleRen.Core.Enums;

namespace JalleRen.Core.Util
{
    /// <summary>
    /// 用来判断是哪个客户端拉的插件
    /// </summary>
    public enum ClientType
    {
        /// <summary>
        /// The default numbering starts at 0 with Jalleren.
        /// </summary>
        Jalleren,
        /// <summary>
        /// Values are implicit and follow order, so Launcher is 1 and Classroom is 5; inserting a
        /// member shifts every later value.
        /// </summary>
        Launcher,
        Beike,
        LECTURE,
        TEACHING,
        Classroom,
    }

    public enum PortType
    {
        TCP,
        UDP
    }

    /// <summary>
    /// Sequential layout keeps fields in declaration order and CharSet.Ansi marshals the strings as
    /// single-byte characters; reordering, removing or retyping any field shifts the offsets of
    /// every later field.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]                  
    public  struct DEVMODE
    {
        /// <summary>
        /// ByValTStr with SizeConst 32 embeds a fixed 32-character buffer inline in the struct
        /// rather than a pointer.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string dmDeviceName;
        public short dmSpecVersion;
        public short dmDriverVersion;
        public short dmSize;
        public short dmDriverExtra;
        public int dmFields;

        public short dmOrientation;
        public short dmPaperSize;
        public short dmPaperLength;
        public short dmPaperWidth;

        public short dmScale;
        public short dmCopies;
        public short dmDefaultSource;
        public short dmPrintQuality;
        public short dmColor;
        public short dmDuplex;
        public short dmYResolution;
        public short dmTTOption;
        public short dmCollate;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string dmFormName;
        public short dmLogPixels;
        public short dmBitsPerPel;
        public int dmPelsWidth;
        public int dmPelsHeight;

        public int dmDisplayFlags;
        public int dmDisplayFrequency;

        public int dmICMMethod;
        public int dmICMIntent;
        public int dmMediaType;
        public int dmDitherType;
        public int dmReserved1;
        public int dmReserved2;

        public int dmPanningWidth;
        public int dmPanningHeight;
        
    }
}
