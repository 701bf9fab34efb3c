// The two other embedded interop types of the Windows firewall type library (FirewallAPI.dll, NetFwTypeLib)
// that INetFwPolicy2 names; the build gets them from no COM reference, so they are declared here as the
// compiler embeds them (identified by the type library's LIBID / the interface's IID).
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace NetFwTypeLib
{
    [CompilerGenerated]
    [TypeIdentifier("58fbcf7c-e7a9-467c-80b3-fc65e8fcca08", "NetFwTypeLib.NET_FW_PROFILE_TYPE2_")]
    public enum NET_FW_PROFILE_TYPE2_
    {
        NET_FW_PROFILE2_DOMAIN = 1,
        NET_FW_PROFILE2_PRIVATE = 2,
        NET_FW_PROFILE2_PUBLIC = 4,
        NET_FW_PROFILE2_ALL = int.MaxValue
    }

    [ComImport]
    [Guid("9C4C6277-5027-441E-AFAE-CA1F542DA009")]
    [CompilerGenerated]
    [TypeIdentifier]
    public interface INetFwRules
    {
    }
}
