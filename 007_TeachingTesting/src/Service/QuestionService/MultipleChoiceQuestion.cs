/*
 * Scores multiple-choice answers by comparing the student's option string with the key, giving
 * full, partial or no credit. It lists one report column per option plus an unanswered one, and
 * groups students with the shared choice predicate.
 */
using System.Collections.Generic;
using System.Linq;
using Teaching.Model.Testing;
using Teaching.Model.Testing.Enum;
using Teaching.Testing.Service.QuestionService;

namespace Teaching.Testing.Service.QuestionService
{
    class MultipleChoiceQuestion : AbstractQuestion
    {
        public override CheckResult CheckAnswerCorrect(List<StandardAnswer> standardAnswers, List<StandardAnswer> studentAnswers)
        {
            // Only an exact string match scores 2, so the same letters in another order fall
            // through to the checks below.
            if (standardAnswers[0].value == studentAnswers[0].value)
            {
                return new CheckResult(AnswerStatus.Correct, 2);
            }
            // Any character that is not in the key makes the answer wrong. Example: key "ABC" and
            // student "AD": D is extra, so the answer is Fault.
            if (studentAnswers[0].value.ToCharArray().Except(standardAnswers[0].value.ToCharArray()).Count() > 0)
            {
                return CheckResult.Fault;
            }

            // Reached when all of the student's characters are in the key but the strings differ.
            // Examples are "AB" or "CBA" against "ABC", and an empty value; each scores 1.
            return new CheckResult(AnswerStatus.PartialCorrect, 1);
        }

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
