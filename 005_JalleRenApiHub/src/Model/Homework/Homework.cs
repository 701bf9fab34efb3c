/*
 * One homework entry in a result page; ids and counts are integers, while AddTime, StartTime and
 * EndTime stay raw strings, so any date parsing is left to callers.
 */
namespace JalleRen.ApiHub.Model.Homework
{
    public class Homework
    {
        public int HwkId { get; set; }

        public string ClassCode { get; set; }

        public string HwkKey { get; set; }

        public int ClassId { get; set; }

        public int ScoreType { get; set; }

        public string Title { get; set; }

        public int QuesNum { get; set; }

        public string AddTime { get; set; }

        public string StartTime { get; set; }

        public string EndTime { get; set; }
    }
}
