/*
 * Creates a new service on each call to handle a submitted answer, a submitted testing or the end
 * of a testing. Answers are routed by the DTO's flags and question tag. Whole-testing operations
 * are routed only by source: Classroom gets SubmitNormalService and every other source gets
 * SubmitClassQuestionService.
 */
using JalleRen.Model.Testing;
using JalleRen.Model.Testing.Enum;

namespace JalleRen.Testing.Service.SubmitService
{
    internal class SubmitServiceFactory
    {
        public static ISubmitAnswerService BuildSubmitAnswerService(SubmitAnswerDto dto)
        {
            // The class-question check comes first, so a class-question answer goes there even
            // when it is AI or speaking.
            if (dto.IsClassQuestion)
            {
                return new ClassQuestion.SubmitClassQuestionService();
            }

            if (IsAIOrSpeakinglAnswer(dto))
            {
                return new Classroom.SubmitAIAndSpeakingService();
            }

            return new Classroom.SubmitNormalService();
        }
        
        private static bool IsAIOrSpeakinglAnswer(SubmitAnswerDto dto)
        {
            var isAIAnswerOrWriting = dto.IsAIAnswer;
            // Only these four speaking tags count; any other tag needs IsAIAnswer to leave the
            // normal path.
            var isSpeakingAnswer = dto.QuestionTag == QuestionTag.CLASS_SPEAKING_PASSAGES ||
                                   dto.QuestionTag == QuestionTag.CLASS_SPEAKING_DIALOG ||
                                   dto.QuestionTag == QuestionTag.SPEAKING_WORD ||
                                   dto.QuestionTag == QuestionTag.SPEAKING_DIALOG;
            return isAIAnswerOrWriting || isSpeakingAnswer;
        }

        public static ISubmitTestingService BuildSubmitTestingService(TestingSource testingSource)
        {
            return testingSource == TestingSource.Classroom
                ? (ISubmitTestingService)new Classroom.SubmitNormalService()
                : new ClassQuestion.SubmitClassQuestionService();
        }
        
        public static IEndTestingService BuildEndTestingService(TestingSource testingSource)
        {
            return testingSource == TestingSource.Classroom
                ? (IEndTestingService)new Classroom.SubmitNormalService()
                : new ClassQuestion.SubmitClassQuestionService();
        }
    }
}
