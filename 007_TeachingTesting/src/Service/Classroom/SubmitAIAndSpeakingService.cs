/*
 * Records an AI-reviewed or speaking answer. It sets the dto's answer id and has the handler for
 * the question's type judge the deserialized answers without a stored answer row. A
 * SubmitSpecialAnswerDto is saved with the resulting status. Dimension statistics are saved as
 * well, unless nothing was submitted or the question is an oral exam.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Teaching.Model.Testing;
using Teaching.Model.Testing.Enum;
using Teaching.Service.DAO;
using Teaching.Testing.Service.QuestionService;
using Teaching.Testing.Service.SubmitService;

namespace Teaching.Testing.Service.Classroom
{
    /// <summary>
    /// 提交AI答案&口语
    /// </summary>
    internal class SubmitAIAndSpeakingService : ISubmitAnswerService
    {
        public void StudentSubmitAnswer(SubmitAnswerDto dto)
        {
            // The id is written back onto the dto, which is the same object handed to the
            // repository below.
            dto.Id = TestingService.GenerateStudentAnswerId(dto.TestingId, dto.QuestionId, dto.QuestionNo, dto.StudentId);
            var answers = JsonConvert.DeserializeObject<List<StandardAnswer>>(dto.StudentAnswerText);
            CheckResult checkResult = QuestionFactory.BuildQuestion(dto.QuestionTag, dto.IsAIAnswer, Model.Testing.Enum.ReviewType.AIReview)
                        .CheckAnswer(null, answers);
            // Other dto types are judged but nothing is stored.
            if (dto is SubmitSpecialAnswerDto specialAnswer)
            {
                specialAnswer.Status = checkResult.Status;
                //开启主观题维度分析数据分析
                StudentAnswerRepository.UpdateStudentSpecialAnswer(specialAnswer);
                //口语题跳过
                if (checkResult.Status == AnswerStatus.NotSubmit || dto.QuestionTag == Model.Testing.Enum.QuestionTag.OralExam) { return; }
                StudentAnswerStatisticRepository.SaveTestingDimensionData(specialAnswer);
            }
        }
    }
}
