/*
 * Scores single-choice answers by a case-insensitive comparison of the first standard value with
 * the first student value. It lists the option names plus an unanswered column for the shared
 * choice predicate.
 */
using System.Collections.Generic;
using System.Linq;
using Teaching.Model.Testing;
using Teaching.Model.Testing.Enum;
using Teaching.Testing.Service.QuestionService;

namespace Teaching.Testing.Service.QuestionService
{
    class SingleChoiceQuestion : AbstractQuestion
    {
        public override CheckResult CheckAnswerCorrect(List<StandardAnswer> standardAnswers, List<StandardAnswer> studentAnswers)
        {
            // Case is ignored, so key "B" and student "b" score 1. A null student value is passed
            // to Equals as null, does not match, and is scored wrong.
            if (standardAnswers.FirstOrDefault().value.ToLower().Equals(studentAnswers.FirstOrDefault().value?.ToLower()))
            {
                return new CheckResult(AnswerStatus.Correct, 1);
            }
            return CheckResult.Fault;
        }

        public override List<string> GetOptionNames(List<StandardAnswer> options = null)
        {
            List<string> optionNames = new List<string>();
            if (options != null)
            {
                options.ForEach(o => optionNames.Add(o.name));
            }
            // The unanswered column is always added last, even when options is null.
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
