/*
 * Models a tutorial and the paged filter used to query tutorials by course, class, state and a
 * start/end time range.
 */
using Newtonsoft.Json;

namespace Teaching.ApiHub.Model.Tutorial
{
    public class Tutorial
    {
        public int TutorialId { get; set; }
        public string TutorialName { get; set; }
        public long Created { get; set; }
        /// <summary>
        /// Nullable, so an absent value stays null instead of becoming 0. Created is not nullable
        /// and defaults to 0.
        /// </summary>
        public long? PublishDate { get; set; }
        public string Status { get; set; }
        public long? ExpiredDate { get; set; }
        public int? SubmittedCount { get; set; }
        public int? StudentCount { get; set; }
    }

    public class TutorialCondition : Pagination
    {
        public int CourseId { get; set; }
        public int ClassId { get; set; }
        public int TutorialState { get; set; }
        public string StartTime { get; set; }
        public string EndTime { get; set; }
    }
}
