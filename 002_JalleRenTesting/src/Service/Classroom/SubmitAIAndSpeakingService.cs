/*
 * Scores an AI or read-aloud answer with no standard answer: the submitted text is parsed as a
 * StandardAnswer list and checked by the service for the question tag, and when the request is a
 * SubmitSpecialAnswerDto it is saved with the resulting status and may be added to dimension
 * statistics.
 */
using System.Collections.Generic;
using JalleRen.Model.Testing.Enum;
using JalleRen.Model.Testing;
using JalleRen.Testing.Service.QuestionService;
using JalleRen.Service.DAO;

namespace JalleRen.Testing.Service.Classroom
{
    /// <summary>
    /// 课堂提交AI & 跟读  
    /// 不保存到缓存
    /// </summary>
    internal class SubmitAIAndSpeakingService : SubmitService.ISubmitAnswerService
    {
        public void StudentSubmitAnswer(SubmitAnswerDto dto)
        {           
            // The id is written back onto dto so the record update below can locate the record by
            // the same generated id.
            dto.Id = TestingService.GenerateStudentAnswerId(dto.TestingId, dto.QuestionId, dto.QuestionNo, dto.StudentId);
            var standardAnswers = Newtonsoft.Json.JsonConvert.DeserializeObject<List<StandardAnswer>>(dto.StudentAnswerText);
            var checkResult = QuestionFactory.BuildQuestion(dto.QuestionTag, dto.IsAIAnswer, ReviewType.AI_WRITING).CheckAnswer((List<StandardAnswer>)null, standardAnswers);
            SubmitSpecialAnswerDto d = dto as SubmitSpecialAnswerDto;
            if(d != null)
            {               
                d.Status = checkResult.Status;
                StudentAnswerRepository.UpdateStudentSpecialAnswer(d);
                //如果是未答或客观题，则不修改维度统计数据
                if( checkResult.Status == AnswerStatus.UNANSWER || dto.QuestionTag == QuestionTag.BLANK_FILL)
                {
                    return;
                }
                StudentAnswerStatisticRepository.SaveTestingDimensionData(d);
            }
        }

    }
}
