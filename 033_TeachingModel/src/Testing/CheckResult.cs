/*
 * Outcome of checking one answer, made of a status and a count of correct items, with static
 * shortcuts for the unanswered and wrong cases.
 */
using Teaching.Model.Testing.Enum;

namespace Teaching.Model.Testing
{
    public class CheckResult
    {
        public AnswerStatus Status { get; set; }
        public int CorrectItem { get; set; }

        public CheckResult() { }
        public CheckResult(AnswerStatus status, int correctItem)
        {
            this.Status = status;
            this.CorrectItem = correctItem;
        }

        /// <summary>
        /// 未作答
        /// </summary>
        public static CheckResult Unanswer
        {
            // A new instance is built on every read, so a caller that changes the returned result
            // does not affect later reads.
            get
            {
                return new CheckResult(AnswerStatus.UNANSWER, 0);
            }
        }

        /// <summary>
        /// 答错了
        /// </summary>
        public static CheckResult Fault
        {
            get
            {
                return new CheckResult(AnswerStatus.FAULT, 0);
            }
        }
    }
}
