/*
 * Grades fill-in-the-blank answers by counting how many standard answers the student matched, and
 * groups students under correct, partial, wrong and offline labels. GetOptionStudents turns a
 * label into a predicate that the base class helper applies to the answers.
 */
using Teaching.Model.Testing;
using Teaching.Model.Testing.Enum;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Teaching.Testing.Service.QuestionService
{
    internal class BlankFillQuestion : AbstractQuestion
    {
        private const string CorrectText = "正确";
        private const string PartialText= "部分正确";
        private const string FaultText = "错误";
        private const string OfflineText = "离线";
        public override CheckResult CheckAnswerCorrect(List<StandardAnswer> standardAnswers, List<StandardAnswer> studentAnswers)
        {
            // Except keeps the standard answers that have no equal among the student answers under
            // QuestionAnswerListEquality, so the matched count is the total minus those. With 3
            // blanks and 2 matched, correctCount is 2 and the result is Partial with 2.
            var differentAnswers = standardAnswers.Except(studentAnswers, new QuestionAnswerListEquality());
            int correctCount = standardAnswers.Count - differentAnswers.Count();
            // An empty standard list also lands here, since 0 minus 0 is 0.
            if (correctCount == 0)
            {
                return CheckResult.Fault;
            }
            else if(correctCount == standardAnswers.Count)
            {
                return new CheckResult(AnswerStatus.Correct, correctCount);
            }
            else
            {
                return new CheckResult(AnswerStatus.Partial, correctCount);
            }
        }

        public override List<string> GetOptionNames(List<StandardAnswer> options = null)
        {
            return new List<string>(){CorrectText, PartialText, FaultText, OfflineText};
        }

        public override List<OptionStudent> GetOptionStudents(List<StudentAnswer> studentAnswers, string optionName)
        {
            var condition = GetOptionStudentsCondition(optionName);
            return GetSingleQuestionOptionStudents(studentAnswers, condition);
        }
        /// <summary>
        /// Online students with no answer count as wrong, while offline ones go only under the
        /// offline label. A label not listed here leaves the condition null.
        /// </summary>
        private Func<StudentAnswer, bool> GetOptionStudentsCondition(string optionName)
        {
            Func<StudentAnswer, bool> condition = null;
            if (optionName == OfflineText)
            {
                condition = s => !s.Online;
            }
            else if (optionName == FaultText)
            {
                condition = s => s.AnswerStatus == AnswerStatus.Fault || (s.AnswerStatus == AnswerStatus.NoAnswer && s.Online);
            }
            else if (optionName == CorrectText)
            {
                condition = s => s.AnswerStatus == AnswerStatus.Correct;
            }
            else if (optionName == PartialText)
            {
                condition = s => s.AnswerStatus == AnswerStatus.Partial;
            }
            return condition;
        }
    }
}
