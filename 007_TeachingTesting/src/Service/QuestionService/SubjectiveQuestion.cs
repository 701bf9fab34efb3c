/*
 * Reports questions that need peer or manual marking, using two columns: answered and unanswered.
 * Checking never scores; it marks the answer for peer review with a score of 0.
 */
using System;
using System.Collections.Generic;
using Teaching.Model.Testing;
using Teaching.Model.Testing.Enum;

namespace Teaching.Testing.Service.QuestionService
{
    class SubjectiveQuestion : AbstractQuestion
    {
        private const string AnswerText = "已作答";
        private const string UnanswerText = "未作答";
    
        public override CheckResult CheckAnswerCorrect(List<StandardAnswer> standardAnswers, List<StandardAnswer> studentAnswers)
        {
            return new CheckResult(AnswerStatus.PeerReview, 0);
        }

        //已作答，未作答
        public override List<string> GetOptionNames(List<StandardAnswer> options = null)
        {
            return new List<string> { AnswerText, UnanswerText };
        }

        public override List<OptionStudent> GetOptionStudents(List<StudentAnswer> studentAnswers, string optionName)
        {
            var predicate = GetOptionStudentsCondition(optionName);

            return GetSingleQuestionOptionStudents(studentAnswers, predicate);
        }

        private Func<StudentAnswer, bool> GetOptionStudentsCondition(string optionName)
        {
            Func<StudentAnswer, bool> predicate = null;
            if (optionName == AnswerText)
            {
                // An answer counts as answered only while its status is PeerReview; answers in
                // other statuses fall in neither column.
                predicate = s => s.AnswerStatus == AnswerStatus.PeerReview;
            }
            else if (optionName == UnanswerText)
            {
                predicate = s => s.AnswerStatus == AnswerStatus.Unanswer;
            }

            // For any name other than the two texts, the predicate stays null and is passed to the
            // base helper as it is.
            return predicate;
        }
    }
}
