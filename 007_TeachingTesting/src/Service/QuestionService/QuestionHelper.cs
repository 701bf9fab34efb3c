/*
 * Classifies question tags: it marks the four speaking tags, and decides whether a composite
 * question should use the graded-band statistics.
 */
using Teaching.Model.Testing.Enum;

namespace Teaching.Testing.Service.QuestionService
{
    class QuestionHelper
    {
        /// <summary>
        /// 复合题里 的 普通题型，用大题的统计方式。
        /// </summary>
        /// <param name="composite"></param>
        /// <param name="questionTag"></param>
        /// <returns></returns>
        public static bool IsNormalCompositeQuestion(bool composite, QuestionTag questionTag)
        {
            // A non-composite question gives false; a composite question with a speaking tag also
            // gives false and keeps its speaking report.
            return composite && !IsSpeakingQuestion(questionTag);
        }

        /// <summary>
        /// 口语类型题，包含复合题里的。
        /// </summary>
        /// <param name="questionTag"></param>
        /// <returns></returns>
        public static bool IsSpeakingQuestion(QuestionTag questionTag)
        {
            return questionTag == QuestionTag.IfreeSpeak ||
                   questionTag == QuestionTag.IntraBlankSpeak ||
                   questionTag == QuestionTag.ImitateSpeak ||
                   questionTag == QuestionTag.ArticleSpeak;
        }
    }
}
