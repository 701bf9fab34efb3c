/*
 * Chooses which service handles an answer submission, a testing submission or the end of a
 * testing. Answers are routed by the DTO's flags and question tag. Testing-level calls are routed
 * by source: only Classroom gets the normal service, and every other source gets the class
 * question service.
 */
using Teaching.Model.Testing;
using Teaching.Model.Testing.Enum;
using Teaching.Testing.Service.ClassQuestion;
using Teaching.Testing.Service.Classroom;

namespace Teaching.Testing.Service.SubmitService
{
    internal class SubmitServiceFactory
    {
        public static ISubmitAnswerService BuildSubmitAnswerService(SubmitAnswerDto dto)
        {
            // The class question check comes first, so a class question answer goes to that
            // service even when it is an AI or speaking answer.
            if(dto.IsClassQuestion)
            {
                return new SubmitClassQuestionService();
            }
            else if(IsAIOrSpeakinglAnswer(dto))
            {
                return new SubmitAIAndSpeakingService();
            }
            else
            {
                return new SubmitNormalService();
            }
        }
        private static bool IsAIOrSpeakinglAnswer(SubmitAnswerDto dto)
        {
            var isAIAnswer = dto.IsAIAnswer;
            // Speaking answers are the four listed special tags. Any of them sends the answer to
            // the AI and speaking service, even when IsAIAnswer is false.
            var isSpeakingAnswer = dto.QuestionTag == QuestionTag.ProductSpecial || dto.QuestionTag == QuestionTag.ComprehensiveSpecial || dto.QuestionTag == QuestionTag.DialogSpecial || dto.QuestionTag == QuestionTag.PhraseSpecial;
            return isAIAnswer || isSpeakingAnswer;
        }
        public static ISubmitTestingService BuildSubmitTestingService(TestingSource testingSource)
        {
            if (testingSource == TestingSource.Classroom)
            {
                return new SubmitNormalService();
            }
            else
            {
                return new SubmitClassQuestionService();
            }
        }
        public static IEndTestingService BuildEndTestingService(TestingSource testingSource)
        {
            if(testingSource == TestingSource.Classroom)
            {
                return new SubmitNormalService();
            }
            else
            {
                return new SubmitClassQuestionService();
            }
        }
    }
}
