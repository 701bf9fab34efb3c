/*
 * One entry in the update config's list of processes to end.
 */
namespace Lecture.Update.Model
{
    public class ProcessDto
    {
        public string ProcessName { get; set; }

        public string Path { get; set; }
    }
}
