/*
 * Grades multiple-choice answers by comparing the first standard value and the first student value
 * as strings of option letters. Students are grouped by the names of the supplied options, plus a
 * final unanswered bucket.
 */
using System.Collections.Generic;
using JalleRen.Model.Testing;
using JalleRen.Model.Testing.Enum;
using System.Linq;

namespace JalleRen.Testing.Service.QuestionService
{
    /// <summary>
    /// 多选题
    /// </summary>
    class MultipleChoiceQuestion : AbstractQuestion
    {
        public override CheckResult CheckAnswerCorrect(List<StandardAnswer> standardAnswers, List<StandardAnswer> studentAnswers)
        {
            if (standardAnswers[0].value == studentAnswers[0].value)
            {
                // An exact string match, letters in the same order, is PERFECT with the value 2.
                return new CheckResult(AnswerStatus.PERFECT, 2);
            }
            else
            {
                // Except works on distinct characters, so order and repeats are ignored. With
                // standard "ABD", the student answer "DBA" is not an exact match but leaves no
                // extras, so it is PARTIAL. "ABE" leaves "E" and is Fault.
                if (studentAnswers[0].value.ToCharArray().Except(standardAnswers[0].value.ToCharArray()).Count() > 0)
                {
                    return CheckResult.Fault;
                }
                else
                {
                    return new CheckResult(AnswerStatus.PARTIAL, 1);
                }
            }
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
