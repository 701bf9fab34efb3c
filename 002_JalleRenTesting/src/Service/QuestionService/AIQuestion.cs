/*
 * Sorts students' answers to an AI-graded question into score tiers for reports, and grades
 * nothing itself. GetOptionStudents turns one of the names from GetOptionNames into a filter over
 * inherited helper results.
 */
using JalleRen.Model.Testing;
using JalleRen.Model.Testing.Enum;
using System.Linq;
using System.Collections.Generic;

namespace JalleRen.Testing.Service.QuestionService
{
    class AIQuestion : AbstractQuestion
    {
        const string FirstText = "一档";
        const string SecondText = "二档";
        const string ThirdText = "三档";
        const string FourthText = "四档";
        const string OfflineText = "离线";

        /// <summary>
        /// Every answer comes back as ANSWER with a count of zero, whatever either list holds.
        /// </summary>
        public override CheckResult CheckAnswerCorrect(List<StandardAnswer> standardAnswers, List<StandardAnswer> studentAnswers)
        {
            return new CheckResult(AnswerStatus.ANSWER, 0);
        }

        public override List<string> GetOptionNames(List<StandardAnswer> options = null)
        {
            return new List<string>()
            {
                FirstText,
                SecondText,
                ThirdText,
                FourthText,
                OfflineText
            };
        }
        
        public override List<OptionStudent> GetOptionStudents(List<StudentAnswer> studentAnswers, string optionName)
        {
            var list = GetSubmitOptionStudents(studentAnswers);
            // The full score is taken from the first answer with a positive FullScore. If no
            // answer has one it is null, every comparison with it is false, and the first three
            // tiers come back empty.
            var score = studentAnswers.FirstOrDefault(s => s.FullScore > 0)?.FullScore;
            switch (optionName)
            {
                case FirstText:
                    // With a full score of 10, the tiers are 8 and above, 6 up to 8, 3 up to 6,
                    // and below 3.
                    return list.Where(o => o.score >= 0.8 * score).ToList();
                case SecondText:
                    return list.Where(o => o.score >= 0.6 * score && o.score < 0.8 * score).ToList();
                case ThirdText:
                    return list.Where(o => o.score >= 0.3 * score && o.score < 0.6 * score).ToList();
                case FourthText:
                    // The fourth tier also takes students who are online but have not submitted,
                    // appended after the low scorers.
                    var fourth = GetCompositeOptionStudentsByExpress(studentAnswers, s => s.Online && s.IsSubmittedTesting == false);
                    var submit = list.Where(o => o.score < 0.3 * score).ToList();
                    submit.AddRange(fourth);
                    return submit;
            }

            // OfflineText and any unknown name both fall through to the offline students.
            return GetCompositeOptionStudentsByExpress(studentAnswers, s => s.Online == false);
        }
    }
}
