/*
 * Grades true/false answers and groups students into three report columns: correct, wrong and
 * unanswered. CheckAnswerCorrect compares the first student value with the accepted true and false
 * spellings, and the first standard answer's desc with T or F. GetOptionStudents turns a column
 * name into a predicate over StudentAnswer, which the base helper applies.
 */
using Teaching.Model.Testing;
using Teaching.Model.Testing.Enum;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Teaching.Testing.Service.QuestionService;

namespace Teaching.Testing.Service.QuestionService
{
    class JudgementQuestion : AbstractQuestion
    {
        /// <summary>
        /// The comma-separated spellings are split at check time. The student value is upper-cased
        /// first, so "t" matches, while the Chinese words and the symbols match only as written.
        /// </summary>
        private const string StandardAnswerTextIsTrue = "正确,T,√";
        private const string StandardAnswerTextIsFalse = "错误,F,×";
        private const string CorrectText = "正确";
        private const string FaultText = "错误";
        private const string UnanswerText = "未作答";
        private const string SimpleCorrectAnswer = "T";
        private const string SimpleFaultAnswer = "F";

        public override CheckResult CheckAnswerCorrect(List<StandardAnswer> standardAnswers, List<StandardAnswer> studentAnswers)
        {
            // The student text must equal one listed entry, so "T", "√" or "正确" all count as true; the
            // standard answer's desc must be exactly "T" or "F" after upper-casing.
            var isCorrect = Array.IndexOf(StandardAnswerTextIsTrue.Split(','), studentAnswers[0].value.ToUpper()) >= 0 && standardAnswers[0].desc.ToUpper().Equals(SimpleCorrectAnswer);
            var isFault = Array.IndexOf(StandardAnswerTextIsFalse.Split(','), studentAnswers[0].value.ToUpper()) >= 0 && standardAnswers[0].desc.ToUpper().Equals(SimpleFaultAnswer);
            // Either flag means the student chose the same side as the key. A value outside both
            // lists, or a desc other than T or F, is scored wrong. Example: key desc "f" and
            // student "×" make isFault true, for a score of 1.
            if (!(isCorrect || isFault))
            {
                return CheckResult.Fault;
            }

            return new CheckResult(AnswerStatus.Correct, 1);        
        }

        //正确，错误，未作答
        public override List<string> GetOptionNames(List<StandardAnswer> options = null)
        {
            return new List<string> { CorrectText, FaultText, UnanswerText };
        }

        public override List<OptionStudent> GetOptionStudents(List<StudentAnswer> studentAnswers, string optionName)
        {
            var predicate = GetOptionStudentsCondition(optionName);

            return GetSingleQuestionOptionStudents(studentAnswers, predicate);
        }

        private Func<StudentAnswer, bool> GetOptionStudentsCondition(string optionName)
        {
            Func<StudentAnswer, bool> predicate = null;
            // Unanswered is decided by the stored status, not by the answer text.
            if (optionName == UnanswerText)
            {
                predicate = s => s.AnswerStatus == AnswerStatus.Unanswer;
            }
            else
            {
                predicate = s =>
                 {
                     if (!string.IsNullOrWhiteSpace(s.StudentAnswerText))
                     {
                         // Any name other than the unanswered text ends up here. The correct
                         // column matches a first desc of T, and every other name, including
                         // unknown ones, matches F. Only the first deserialized entry is read.
                         var studentAnswer = JsonConvert.DeserializeObject<List<StandardAnswer>>(s.StudentAnswerText);
                         return optionName == CorrectText
                             ? studentAnswer[0].desc.ToUpper() == "T"
                             : studentAnswer[0].desc.ToUpper() == "F";
                     }

                     return false;
                 };
            }

            return predicate;
        }
    }
}
