/*
 * Groups one question's classroom ids, answer, flattened statistics and per-student answers.
 * ScreenQuestionType is text defaulting to SINGLE, the name of QuestionSmallType.SINGLE.
 */
using System.Collections.Generic;

namespace Teaching.Model.Testing.Behavior
{
    public class UploadQuestionData
    {
        public string ClassroomId;
        public string CorrectAnswer;
        public string CurriculumId;
        public string ScreenQuestionType = "SINGLE";
        public string ScreenQuestionUrl;
        public QuestionStatistic StatisticData;
        public List<StudentAnswerStatus> StudentAnswers = new List<StudentAnswerStatus>();
    }
}
