/*
 * Handles questions that are not auto-scored. CheckAnswerCorrect marks each checked answer ANSWER
 * with 0, and the report has two buckets, answered and unanswered, chosen by answer status.
 * QuestionFactory uses this class for manual blank-fill, non-AI writing and any tag without its
 * own case.
 */
using System;
using System.Collections.Generic;
using JalleRen.Model.Testing;
using JalleRen.Model.Testing.Enum;

namespace JalleRen.Testing.Service.QuestionService
{
    /// <summary>
    /// 主观题
    /// </summary>
    class SubjectiveQuestion : AbstractQuestion
    {
        private const string AnswerText = "已作答";
        private const string UnanswerText = "未作答";

        /// <summary>
        /// 检查正确
        /// </summary>
        /// <param name="standardAnswers"></param>
        /// <param name="studentAnswers"></param>
        /// <returns></returns>
        public override CheckResult CheckAnswerCorrect(List<StandardAnswer> standardAnswers, List<StandardAnswer> studentAnswers)
        {
            // Both lists are ignored, and no comparison with the standard answer takes place.
            return new CheckResult(AnswerStatus.ANSWER, 0);
        }

        /// <summary>
        /// 获取选项分类，如“A，B，C、D正确，E不完整，未作答”
        /// </summary>
        /// <param name="options"></param>
        /// <returns></returns>
        public override List<string> GetOptionNames(List<StandardAnswer> options = null)
        {
            // These two names are the only values GetOptionStudentsCondition recognises.
            return new List<string> { AnswerText, UnanswerText };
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
            // For any other option name the condition stays null and is passed on unchanged to
            // GetSingleQuestionOptionStudents.
            Func<StudentAnswer, bool> selectCondition = null;
            if (optionName == AnswerText)
            {
                // Answered means status ANSWER, which is what CheckAnswerCorrect assigns here.
                selectCondition = s => s.AnswerStatus == AnswerStatus.ANSWER;
            }
            else if (optionName == UnanswerText)
            {
                // Unanswered students are selected by status alone, without reading their answer
                // text.
                selectCondition = s => s.AnswerStatus == AnswerStatus.UNANSWER;
            }
            return selectCondition;
        }
    }
}
