// Stand-in for WPF's PresentationFramework under Mono, which has none: only the base type of a program's
// App class, so that a test can load App and use its static members (App.Log, App.UpdateInfo) and, as in
// WPF, reach the App made last through Application.Current. Copied beside the tests only; the programs are
// built against the real WPF.
namespace System.Windows
{
    public class StartupEventArgs : EventArgs
    {
    }

    public class ExitEventArgs : EventArgs
    {
    }

    public class Application
    {
        public Application()
        {
            Current = this;
        }

        public static Application Current { get; private set; }

        protected virtual void OnStartup(StartupEventArgs e)
        {
        }

        protected virtual void OnExit(ExitEventArgs e)
        {
        }
    }
}
