/*
 * Sorts students of an AI-scored question into four score tiers and an offline group, with the
 * tier bounds set as fractions of the full score found on the answers. Answers are not graded
 * here. GetOptionNames gives the labels, and GetOptionStudents maps each label back to its
 * students through the base class helpers.
 */
using Teaching.Model.Testing;
using Teaching.Model.Testing.Enum;
using System.Collections.Generic;
using System.Linq;

namespace Teaching.Testing.Service.QuestionService
{
    internal class AIQuestion : AbstractQuestion
    {
        private const string FirstText = "一档";
        private const string SecondText = "二档";
        private const string ThirdText = "三档";
        private const string FourthText = "四档";
        private const string OfflineText = "离线";
        /// <summary>
        /// No grading happens here: every answer gets Submitted with 0, whatever the inputs.
        /// </summary>
        public override CheckResult CheckAnswerCorrect(List<StandardAnswer> standardAnswers, List<StandardAnswer> studentAnswers)
        {
            return new CheckResult(AnswerStatus.Submitted, 0);
        }
        public override List<string> GetOptionNames(List<StandardAnswer> options = null)
        {
            return new List<string>(){FirstText, SecondText, ThirdText, FourthText, OfflineText};
        }
        public override List<OptionStudent> GetOptionStudents(List<StudentAnswer> studentAnswers, string optionName)
        {
            List<OptionStudent> onlineStudents = GetSubmitOptionStudents(studentAnswers);
            // The full score comes from the first answer with a positive FullScore. If no answer
            // has one, it stays null and every comparison against it is false, so the first three
            // tiers are empty and the fourth holds only online students who never submitted.
            int? fullScore = studentAnswers.FirstOrDefault(s => s.FullScore > 0)?.FullScore;
            // With a full score of 10 the tiers are 8 and up, 6 to below 8, 3 to below 6, and
            // below 3 plus online students who have not submitted. Any other name, offline
            // included, yields the offline students.
            switch (optionName)
            {
                case FirstText:
                    return onlineStudents.Where(o => o.score >= 0.8 * fullScore && 0.8 * fullScore != null).ToList();
                case SecondText:
                    return onlineStudents.Where(o => o.score >= 0.6 * fullScore && 0.6 * fullScore != null && o.score < 0.8 * fullScore && 0.8 * fullScore != null).ToList();
                case ThirdText:
                    return onlineStudents.Where(o => o.score >= 0.3 * fullScore && 0.3 * fullScore != null && o.score < 0.6 * fullScore && 0.6 * fullScore != null).ToList();
                case FourthText:
                    var notAiStudent = GetCompositeOptionStudentsByExpress(studentAnswers, s => s.Online && !s.IsSubmittedTesting);
                    var faultStudent = onlineStudents.Where(o => o.score < 0.3 * fullScore && 0.3 * fullScore != null).ToList();
                    faultStudent.AddRange(notAiStudent);
                    return faultStudent;
                default:
                    return GetCompositeOptionStudentsByExpress(studentAnswers, s => !s.Online);
            }
        }
    }
}
