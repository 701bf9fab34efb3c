// Stand-in for WPF's PresentationCore under Mono, which has none: System.Windows.Visibility, so that a test
// can load the PowerPoint add-in's data classes with a Visibility property (ResourcesDto, ChapterDto). Copied
// beside the tests only; the programs are built against the real WPF.
namespace System.Windows
{
    public enum Visibility : byte
    {
        Visible,
        Hidden,
        Collapsed
    }
}
