/*
 * Grades a blank-fill answer by how many standard answers the student matched, and splits students
 * into correct, partial, wrong and offline groups for reports. GetOptionStudents picks a predicate
 * by option name in GetOptionStudentsCondition and hands it to the inherited
 * GetSingleQuestionOptionStudents.
 */
using JalleRen.Model.Testing;
using JalleRen.Model.Testing.Enum;
using System.Collections.Generic;
using System.Linq;

namespace JalleRen.Testing.Service.QuestionService
{
    class BlankFillQuestion : AbstractQuestion
    {
        const string CorrectText = "正确";
        const string PartialText = "部分正确";
        const string FaultText = "错误";
        const string OfflineText = "离线";

        public override CheckResult CheckAnswerCorrect(List<StandardAnswer> standardAnswers,
            List<StandardAnswer> studentAnswers)
        {
            // Except under QuestionAnswerListEquality keeps the standard answers the student did
            // not match, so the difference from the total is the number matched. With 3 blanks and
            // 2 matched, res has 1 item and the result is PARTIAL with 2.
            var res = standardAnswers.Except(studentAnswers, new QuestionAnswerListEquality());
            var correctNumber = standardAnswers.Count - res.Count();
            // No match at all, including an empty standard list, gives Fault.
            if (correctNumber == 0)
            {
                return CheckResult.Fault;
            }

            return correctNumber == standardAnswers.Count
                ? new CheckResult(AnswerStatus.PERFECT, correctNumber)
                : new CheckResult(AnswerStatus.PARTIAL, correctNumber);
        }

        public override List<string> GetOptionNames(List<StandardAnswer> options = null)
        {
            return new List<string>()
            {
                CorrectText,
                PartialText,
                FaultText,
                OfflineText
            };
        }
        
        public override List<OptionStudent> GetOptionStudents(List<StudentAnswer> studentAnswers, string optionName)
        {
            var func = GetOptionStudentsCondition(optionName);
            return GetSingleQuestionOptionStudents(studentAnswers, func);
        }
        
        private System.Func<StudentAnswer, bool> GetOptionStudentsCondition(string optionName)
        {
            System.Func<StudentAnswer, bool> func = null;
            if (optionName == OfflineText)
            {
                func = s => s.Online == false;
            }
            else if (optionName == FaultText)
            {
                // Online students who left the question unanswered count as wrong, while offline
                // unanswered students land only in the offline group.
                func = s => s.AnswerStatus == AnswerStatus.FAULT ||
                            (s.AnswerStatus == AnswerStatus.UNANSWER && s.Online);
            }
            else if (optionName == CorrectText)
            {
                func = s => s.AnswerStatus == AnswerStatus.PERFECT;
            }
            else if (optionName == PartialText)
            {
                func = s => s.AnswerStatus == AnswerStatus.PARTIAL;
            }

            // A name outside the four constants leaves func null.
            return func;
        }
    }
}
