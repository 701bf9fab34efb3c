/*
 * Grades true/false questions and sorts students for the report into three buckets: marked true,
 * marked false and unanswered. CheckAnswerCorrect compares the student's value against lists of
 * accepted spellings, and the standard answer's desc against a single letter. Grouping instead
 * reads desc from each student's stored answer JSON. Both paths hand their filters to the
 * inherited GetSingleQuestionOptionStudents.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using JalleRen.Model.Testing;
using JalleRen.Model.Testing.Enum;

namespace JalleRen.Testing.Service.QuestionService
{
    /// <summary>
    /// 判断题
    /// </summary>
    class JudgementQuestion : AbstractQuestion
    {
        /// <summary>
        /// The accepted spellings are split on ',' at each call, so a new spelling must be appended
        /// after a comma with no surrounding spaces.
        /// </summary>
        private const string StandardAnswerTextIsTrue = "正确,T,√";
        private const string StandardAnswerTextIsFalse = "错误,F,×";
        private const string CorrectText = "正确";
        private const string FaultText = "错误";
        private const string UnanswerText = "未作答";
        /// <summary>
        /// These canonical letters are what desc holds. Both the standard answer and the stored
        /// student JSON are upper-cased before being compared with them.
        /// </summary>
        private const string SimpleCorrectAnswer = "T";//正确
        private const string SimpleFaultAnswer = "F";//错误

        /// <summary>
        /// 检查正确
        /// </summary>
        /// <param name="standardAnswers"></param>
        /// <param name="studentAnswers"></param>
        /// <returns></returns>
        public override CheckResult CheckAnswerCorrect(List<StandardAnswer> standardAnswers, List<StandardAnswer> studentAnswers)
        {
            // The student value must equal one entry of the comma-joined list, so "T", "√" and
            // "正确" match but fragments such as "," do not; the student value is upper-cased first,
            // so "t" counts as true.
            bool correctJudge = Array.IndexOf(StandardAnswerTextIsTrue.Split(','), studentAnswers[0].value.ToUpper()) >= 0 && standardAnswers[0].desc.ToUpper().Equals(SimpleCorrectAnswer);
            // The standard side is judged by desc and the student side by value. For example, a
            // student value "×" with standard desc "f" makes faultJudge true, because both sides
            // are upper-cased.
            bool faultJudge = Array.IndexOf(StandardAnswerTextIsFalse.Split(','), studentAnswers[0].value.ToUpper()) >= 0 && standardAnswers[0].desc.ToUpper().Equals(SimpleFaultAnswer);
            // An answer that matches neither pair falls through to CheckResult.Fault; this
            // includes a true spelling against a false standard. A match is PERFECT with the value
            // 1.
            if (!(correctJudge || faultJudge))
            {
                return CheckResult.Fault;
            }
            return new CheckResult(AnswerStatus.PERFECT, 1);
        }

        /// <summary>
        /// 获取选项分类，如“A，B，C、D正确，E不完整，未作答”
        /// </summary>
        /// <param name="options"></param>
        /// <returns></returns>
        public override List<string> GetOptionNames(List<StandardAnswer> options = null)
        {
            // The names are fixed and ignore options. GetOptionStudentsCondition compares
            // optionName against these exact strings.
            return new List<string>{CorrectText, FaultText, UnanswerText};
        }

        /// <summary>
        /// 获取选项学生
        /// </summary>
        /// <param name="studentAnswers"></param>
        /// <param name="optionName"></param>
        /// <returns></returns>
        public override List<OptionStudent> GetOptionStudents(List<StudentAnswer> studentAnswers, string optionName)
        {
            var selectCondition = GetOptionStudentsCondition(optionName);
            return GetSingleQuestionOptionStudents(studentAnswers, selectCondition);
        }

        /// <summary>
        /// 获取选项学生检查条件
        /// </summary>
        /// <param name="optionName"></param>
        /// <returns></returns>
        private Func<StudentAnswer, bool> GetOptionStudentsCondition(string optionName)
        {
            Func<StudentAnswer, bool> selectCondition = null;
            // Unanswered students are picked by status alone, and their answer text is not parsed.
            if (optionName == UnanswerText)
            {
                selectCondition = s => s.AnswerStatus == AnswerStatus.UNANSWER;
            }
            else
            {
                // Every other name, unknown ones included, takes the text branch. CorrectText
                // checks desc against "T", and any other name checks against "F".
                selectCondition = (s) =>
                {
                    if (!string.IsNullOrWhiteSpace(s.StudentAnswerText))
                    {
                        // The JSON is deserialized again for each student each time the filter
                        // runs, and only the first entry's desc is read. Blank text never matches.
                        List<StandardAnswer> stuAnswer = JsonConvert.DeserializeObject<List<StandardAnswer>>(s.StudentAnswerText);
                        if (optionName == CorrectText)
                        {
                            return stuAnswer[0].desc.ToUpper() == SimpleCorrectAnswer;
                        }
                        else
                        {
                            return stuAnswer[0].desc.ToUpper() == SimpleFaultAnswer;
                        }
                    }
                    else { return false; }
                };
            }
            return selectCondition;
        }
    }
}
