/*
 * Classifies question tags for the report path. A composite question counts as a normal composite
 * unless its tag is one of the four speaking tags, which keep their own handler.
 */
using JalleRen.Model.Testing.Enum;

namespace JalleRen.Testing.Service.QuestionService
{
    /// <summary>
    /// 题型帮助
    /// </summary>
    class QuestionHelper
    {
        /// <summary>
        /// 是否普通组合题
        /// </summary>
        /// <param name="composite">是否组合题</param>
        /// <param name="questionTag">题型</param>
        /// <returns></returns>
        public static bool IsNormalCompositeQuestion(bool composite, QuestionTag questionTag)
        {
            // A composite question tagged SPEAKING_DIALOG gives false, and a composite tagged
            // JUDGE gives true. A non-composite question gives false whatever its tag.
            return composite && !IsSpeakingQuestion(questionTag);
        }

        /// <summary>
        /// 是否口语题
        /// </summary>
        /// <param name="questionTag">题型</param>
        /// <returns></returns>
        public static bool IsSpeakingQuestion(QuestionTag questionTag)
        {
            return questionTag == QuestionTag.SPEAKING_WORD 
                || questionTag == QuestionTag.CLASS_SPEAKING_DIALOG
                || questionTag == QuestionTag.SPEAKING_DIALOG
                || questionTag == QuestionTag.CLASS_SPEAKING_PASSAGES;
        }
    }
}
