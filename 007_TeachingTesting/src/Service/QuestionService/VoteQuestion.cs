/*
 * Handles vote questions. Every response is marked for peer review with a score of 1. The report
 * lists each option name plus an unanswered column, and groups students with the shared choice
 * predicate.
 */
using System.Collections.Generic;
using Teaching.Model.Testing;
using Teaching.Model.Testing.Enum;

namespace Teaching.Testing.Service.QuestionService
{
    class VoteQuestion : AbstractQuestion
    {
        public override CheckResult CheckAnswerCorrect(List<StandardAnswer> standardAnswers, List<StandardAnswer> studentAnswers)
        {
            // No key is read here; both the standard and the student answers are ignored.
            return new CheckResult(AnswerStatus.PeerReview, 1);
        }

        //选项名
        public override List<string> GetOptionNames(List<StandardAnswer> options = null)
        {
            List<string> optionNames = new List<string>();
            if (options != null)
            {
                options.ForEach(o => optionNames.Add(o.name));
            }
            optionNames.Add("未作答");
            return optionNames;
        }

        public override List<OptionStudent> GetOptionStudents(List<StudentAnswer> studentAnswers, string optionName)
        {
            var predicate = GetChoiceCondition(optionName);

            return GetSingleQuestionOptionStudents(studentAnswers, predicate);
        }
    }
}
