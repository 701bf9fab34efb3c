/*
 * Grades single-choice answers by case-insensitive equality of the first standard value and the
 * first student value. Students are grouped by the supplied option names plus an unanswered
 * bucket.
 */
using System.Collections.Generic;
using System.Linq;
using JalleRen.Model.Testing;
using JalleRen.Model.Testing.Enum;

namespace JalleRen.Testing.Service.QuestionService
{
    class SingleChoiceQuestion : AbstractQuestion
    {
        public override CheckResult CheckAnswerCorrect(List<StandardAnswer> standardAnswers, List<StandardAnswer> studentAnswers)
        {
            // Standard "b" against student "B" is PERFECT. A null student value yields null
            // through ?. so Equals returns false, giving Fault.
            if (standardAnswers.FirstOrDefault().value.ToLower().Equals(studentAnswers.FirstOrDefault().value?.ToLower()))
            {
                return new CheckResult(AnswerStatus.PERFECT, 1);
            }
            else
            {
                return CheckResult.Fault;
            }
        }

        public override List<string> GetOptionNames(List<StandardAnswer> options = null)
        {
            List<string> optionNames = new List<string>();
            // Names come in the order of the options list, and the unanswered name is always last.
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
