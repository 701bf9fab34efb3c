/*
 * Names an application by AppName, Path and a startup parameter string.
 */
namespace Lecture.Model.Update
{
    public class MainAppDto
    {
        public string AppName { get; set; }

        public string Path { get; set; }

        public string StartupParmas { get; set; }
    }
}
