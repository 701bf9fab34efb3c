// Stand-in for WPF's PresentationFramework under Mono, which has none: only the base type of a program's
// App class, so that a test can load App and use its static members (App.Log, App.UpdateInfo). Copied
// beside the tests only; the programs are built against the real WPF.
namespace System.Windows
{
    public class StartupEventArgs : EventArgs
    {
    }

    public class Application
    {
        protected virtual void OnStartup(StartupEventArgs e)
        {
        }
    }
}
