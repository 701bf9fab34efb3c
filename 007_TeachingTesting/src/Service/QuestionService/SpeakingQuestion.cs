/*
 * Reports speaking questions as five score bands plus an offline column. Submitted students are
 * bucketed by score, from A at 90 and above down to E below 40. Online students who have not
 * submitted are added to E. Checks never auto-score.
 */
using System.Collections.Generic;
using System.Linq;
using Teaching.Model.Testing;
using Teaching.Model.Testing.Enum;

namespace Teaching.Testing.Service.QuestionService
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
            // Every check returns peer review with a score of 0.
            return new CheckResult(AnswerStatus.PeerReview, 0);
        }

        //A,B,C,D,E,离线
        public override List<string> GetOptionNames(List<StandardAnswer> options = null)
        {
            return new List<string> { ALevelText, BLevelText, CLevelText, DLevelText, ELevelText, OfflineText };
        }

        public override List<OptionStudent> GetOptionStudents(List<StudentAnswer> studentAnswers, string optionName)
        {
            // Bands here use score, while NormalCompositeQuestion uses correctRate.
            var submitStudents = GetSubmitOptionStudents(studentAnswers);
            switch (optionName)
            {
                // The bands are half-open: 75.0 is B, 74.9 is C, 40.0 is D and 39.9 is E.
                case ALevelText: return submitStudents.Where(o => o.score >= 90).ToList();
                case BLevelText: return submitStudents.Where(o => o.score >= 75.0 && o.score < 90.0).ToList();
                case CLevelText: return submitStudents.Where(o => o.score >= 60.0 && o.score < 75.0).ToList();
                case DLevelText: return submitStudents.Where(o => o.score >= 40.0 && o.score < 60.0).ToList();
                case ELevelText:
                {
                    //测试未提交的在线学生
                    var onlineNotCommitStudent = GetCompositeOptionStudentsByExpress(studentAnswers, s => s.Online && !s.IsSubmittedTesting);
                    var dLevel = submitStudents.Where(o => o.score < 40.0).ToList();
                    dLevel.AddRange(onlineNotCommitStudent);                      
                    return dLevel;
                }
            }

            // Unknown names also return the offline list.
            return GetCompositeOptionStudentsByExpress(studentAnswers, s => !s.Online);
        }
    }
}
