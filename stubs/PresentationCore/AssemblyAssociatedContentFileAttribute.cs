// Stand-in for WPF's PresentationCore under Mono: the attribute a WPF program's build puts on its assembly for each
// content file, so that a test can read AlneTro's assembly attributes (its product version, as
// Application.ProductVersion reads it). Copied beside the tests only; the programs are built against the real WPF.
namespace System.Windows.Resources
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class AssemblyAssociatedContentFileAttribute : Attribute
    {
        public AssemblyAssociatedContentFileAttribute(string relativeContentFilePath)
        {
            RelativeContentFilePath = relativeContentFilePath;
        }

        public string RelativeContentFilePath { get; }
    }
}
