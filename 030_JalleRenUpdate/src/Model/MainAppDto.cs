/*
 * Names the main application, its relative path and its startup arguments.
 */
namespace JalleRen.Update.Model
{
    public class MainAppDto
    {
        public string AppName { get; set; }

        public string Path { get; set; }

        public string StartupParmas { get; set; }
    }
}
