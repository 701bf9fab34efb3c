/*
 * Handles speaking questions. Grading only marks them ANSWER with 0, so a score comes from
 * elsewhere, and the report reads score from GetSubmitOptionStudents. Submitted students are
 * sorted into five score bands, A to E, plus an offline bucket. Online students who have not
 * submitted are placed in the lowest band.
 */
using System.Collections.Generic;
using System.Linq;
using JalleRen.Model.Testing;
using JalleRen.Model.Testing.Enum;

namespace JalleRen.Testing.Service.QuestionService
{
    class SpeakingQuestion : AbstractQuestion
    {
        private const string ALevelText = "A档";
        private const string BLevelText = "B档";
        private const string CLevelText = "C档";
        private const string DLevelText = "D档";
        private const string ELevelText = "E档";
        private const string OfflineText = "离线";
        public override CheckResult CheckAnswerCorrect(List<StandardAnswer> standardAnswers, List<StandardAnswer> studentAnswers)
        {
            return new CheckResult(AnswerStatus.ANSWER, 0);
        }

        public override List<string> GetOptionNames(List<StandardAnswer> options = null)
        {
            return new List<string> { ALevelText, BLevelText, CLevelText, DLevelText, ELevelText, OfflineText };
        }

        public override List<OptionStudent> GetOptionStudents(List<StudentAnswer> studentAnswers, string optionName)
        {
            var baseOption = GetSubmitOptionStudents(studentAnswers);
            switch (optionName)
            {
                case ALevelText:
                    // Bands are half-open on score: 90 and above is A, 75 up to 90 is B, 60 up to
                    // 75 is C, 40 up to 60 is D, and below 40 is E. For example, 74.5 is C and 40
                    // is D.
                    return baseOption.Where(o => o.score >= 90).ToList();
                case BLevelText:
                    return baseOption.Where(o => o.score >= 75 && o.score < 90).ToList();
                case CLevelText:
                    return baseOption.Where(o => o.score >= 60 && o.score < 75).ToList();
                case DLevelText:
                    return baseOption.Where(o => o.score >= 40 && o.score < 60).ToList();
                case ELevelText:
                    {
                        // Students who are online but have not submitted are appended to E with no
                        // score check, so E mixes low scorers with students still working.
                        var middleOffLine = GetCompositeOptionStudentsByExpress(studentAnswers, s => s.Online == true && s.IsSubmittedTesting == false);
                        var result = baseOption.Where(o => o.score < 40).ToList();
                        result.AddRange(middleOffLine);
                        return result;
                    }
                default:
                    // Every name not matched above, not just OfflineText, returns the students
                    // whose Online is false.
                    return GetCompositeOptionStudentsByExpress(studentAnswers, s => s.Online == false);
            }
        }
    }
}
