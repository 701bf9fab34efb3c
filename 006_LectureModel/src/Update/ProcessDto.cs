/*
 * Pairs a process name with its path, with no behaviour.
 */
namespace Lecture.Model.Update
{
    public class ProcessDto
    {
        public string ProcessName { get; set; }

        public string Path { get; set; }
    }
}
