/*
 * Handles non-speaking composite questions as one unit. Grading only marks them ANSWER with 0, and
 * the report sorts students into bands A to D plus an offline bucket. Submitted students come from
 * GetSubmitOptionStudents and are banded by correctRate. Online students who have not submitted
 * join D, and offline students fill the last bucket.
 */
using System.Collections.Generic;
using System.Linq;
using JalleRen.Model.Testing;
using JalleRen.Model.Testing.Enum;

namespace JalleRen.Testing.Service.QuestionService
{
    class NormalCompositeQuestion : AbstractQuestion
    {
        private const string ALevelText = "A档";
        private const string BLevelText = "B档";
        private const string CLevelText = "C档";
        private const string DLevelText = "D档";
        private const string OfflineText = "离线";
        public override CheckResult CheckAnswerCorrect(List<StandardAnswer> standardAnswers, List<StandardAnswer> studentAnswers)
        {
            return new CheckResult(AnswerStatus.ANSWER, 0);
        }

        public override List<string> GetOptionNames(List<StandardAnswer> options = null)
        {
            return new List<string> { ALevelText, BLevelText, CLevelText, DLevelText, OfflineText };
        }

        public override List<OptionStudent> GetOptionStudents(List<StudentAnswer> studentAnswers, string optionName)
        {
            var baseOption = GetSubmitOptionStudents(studentAnswers);
            switch (optionName)
            {
                case ALevelText:
                    // Bands are half-open on correctRate: 80 is A, 79.9 is B, 60 is C, and
                    // anything below 60 is D.
                    return baseOption.Where(o => o.correctRate >= 80).ToList();
                case BLevelText:
                    return baseOption.Where(o => o.correctRate >= 70 && o.correctRate < 80).ToList();
                case CLevelText:
                    return baseOption.Where(o => o.correctRate >= 60 && o.correctRate < 70).ToList();
                case DLevelText:
                    {
                        // Students who are online but have not submitted are added to the lowest
                        // band next to those below 60, with no rate check.
                        var middleOffLine = GetCompositeOptionStudentsByExpress(studentAnswers, s => s.Online == true && s.IsSubmittedTesting == false);
                        var result = baseOption.Where(o => o.correctRate < 60).ToList();
                        result.AddRange(middleOffLine);
                        return result;
                    }
                // Every name not matched above, not just OfflineText, returns the students whose
                // Online is false.
                default:
                    return GetCompositeOptionStudentsByExpress(studentAnswers, s => s.Online == false);
            }
        }
    }
}
