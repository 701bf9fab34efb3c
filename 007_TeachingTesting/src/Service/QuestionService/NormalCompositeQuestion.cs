/*
 * Reports a composite question as graded bands. Submitted students are placed in A (80 and up), B,
 * C or D by correctRate. Online students who have not submitted also count in D, and offline
 * students get a column of their own. Answers are never auto-scored.
 */
using Teaching.Model.Testing;
using Teaching.Model.Testing.Enum;
using System.Collections.Generic;
using System.Linq;

namespace Teaching.Testing.Service.QuestionService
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
            // Every check returns peer review with a score of 0.
            return new CheckResult(AnswerStatus.PeerReview, 0);
        }

        //A,B,C,D,离线
        public override List<string> GetOptionNames(List<StandardAnswer> options = null)
        {
            return new List<string> { ALevelText, BLevelText, CLevelText, DLevelText, OfflineText };
        }

        public override List<OptionStudent> GetOptionStudents(List<StudentAnswer> studentAnswers, string optionName)
        {
            var submitStudents = GetSubmitOptionStudents(studentAnswers);
            switch (optionName)
            {
                // The bands are half-open: a rate of exactly 70.0 is B, and 69.99 is C.
                case ALevelText: return submitStudents.Where(o => o.correctRate >= 80.0).ToList();
                case BLevelText: return submitStudents.Where(o => o.correctRate >= 70.0 && o.correctRate < 80.0).ToList();
                case CLevelText: return submitStudents.Where(o => o.correctRate >= 60.0 && o.correctRate < 70.0).ToList();
                case DLevelText:
                    {
                        //测试未提交的在线学生
                        var onlineNotCommitStudent = GetCompositeOptionStudentsByExpress(studentAnswers, s => s.Online && !s.IsSubmittedTesting);
                        var dLevel = submitStudents.Where(o => o.correctRate < 60.0).ToList();
                        dLevel.AddRange(onlineNotCommitStudent);                      
                        return dLevel;
                    }
            }

            // Any other name, including the offline text and unknown names, returns the offline
            // students.
            return GetCompositeOptionStudentsByExpress(studentAnswers, s => !s.Online);
        }
    }
}
