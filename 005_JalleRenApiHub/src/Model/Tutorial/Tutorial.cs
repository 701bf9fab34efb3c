/*
 * A tutorial summary; creation time is a long, while publish date, expiry date and the submitted
 * and student counts are nullable and may be absent.
 */
namespace JalleRen.ApiHub.Model.Tutorial
{
    public class Tutorial
    {
        public int TutorialId { get; set; }

        public string TutorialName { get; set; }

        public long Created { get; set; }

        public long? PublishDate { get; set; }

        public string Status { get; set; }

        public long? ExpiredDate { get; set; }

        public int? SubmittedCount { get; set; }
        public int? StudentCount { get; set; }
    }
}
