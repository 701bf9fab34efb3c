/*
 * Declares a COM interop view of the Windows firewall policy interface, identified by its GUID. It
 * exposes only the per-profile enabled flag, as an indexer, and the rules collection. The _VtblGap
 * members hold the places of the vtable slots left out, so the declared members keep their COM
 * positions.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace NetFwTypeLib
{
    [ComImport]
    [Guid("98325047-C671-4174-8D81-DEFCD3F03186")]
    [CompilerGenerated]
    [TypeIdentifier]
    public interface INetFwPolicy2
    {
        void _VtblGap1_1();
        [IndexerName("FirewallEnabled")]
        [DispId(2)]
        bool this[[In] NET_FW_PROFILE_TYPE2_ profileType]
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(2)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(2)]
            [param: In]
            set;
        }
        void _VtblGap2_8();
        [DispId(7)]
        INetFwRules Rules
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(7)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }
}
