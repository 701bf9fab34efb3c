/*
 * Checking result that pairs an AnswerStatus with the count of correct items.
 */
using JalleRen.Model.Testing.Enum;

namespace JalleRen.Model.Testing
{
    /// <summary>
    /// 批改结果
    /// </summary>
    public class CheckResult
    {
        /// <summary>
        /// Expression-bodied, so each read builds a fresh instance with zero correct items;
        /// changing one returned object never alters the next one.
        /// </summary>
        public static CheckResult Unanswer => new CheckResult(AnswerStatus.UNANSWER, 0);

        public static CheckResult Fault => new CheckResult(AnswerStatus.FAULT, 0);

        /// <summary>
        /// 作答状态
        /// </summary>
        public AnswerStatus Status { get; set; }

        /// <summary>
        /// 答对的项数
        /// </summary>
        public int CorrectItem { get; set; }

        public CheckResult()
        {
        }

        public CheckResult(AnswerStatus status, int correctItem) { Status = status; CorrectItem = correctItem; }
    }
}
