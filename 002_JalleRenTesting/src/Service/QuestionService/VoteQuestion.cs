/*
 * Handles vote questions, which have no right answer. Each checked answer is recorded as ANSWER
 * with the value 1, and students are grouped through the shared choice condition by the option
 * they picked, plus an unanswered bucket.
 */
using System.Collections.Generic;
using JalleRen.Model.Testing;
using JalleRen.Model.Testing.Enum;

namespace JalleRen.Testing.Service.QuestionService
{
    class VoteQuestion : AbstractQuestion
    {
        public override CheckResult CheckAnswerCorrect(List<StandardAnswer> standardAnswers, List<StandardAnswer> studentAnswers)
        {
            // The standard answers are never consulted, so any submitted choice counts the same.
            return new CheckResult(AnswerStatus.ANSWER, 1);
        }

        public override List<string> GetOptionNames(List<StandardAnswer> options = null)
        {
            List<string> optionNames = new List<string>();
            // When options is null, only the unanswered name is returned.
            options?.ForEach(o => { optionNames.Add(o.name); });
            optionNames.Add("未作答");
            return optionNames;
        }

        public override List<OptionStudent> GetOptionStudents(List<StudentAnswer> studentAnswers, string optionName)
        {
            var selectCondition = GetChoiceCondition(optionName);
            return GetSingleQuestionOptionStudents(studentAnswers, selectCondition);
        }
    }
}
