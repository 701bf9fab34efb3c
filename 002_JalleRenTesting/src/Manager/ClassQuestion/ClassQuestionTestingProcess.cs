/*
 * Runs the class-question testing flow. Publishing fires the success callback and then initializes
 * testing data on a worker thread through InitClassQuestionService. Answer submission, testing
 * submission and ending go to TestingService, tagged with the class-question source.
 */
using JalleRen.Model.Testing;
using JalleRen.Testing.Manager.Factory;
using System.Collections.Generic;
using System.Threading.Tasks;
using JalleRen.Model;
using JalleRen.Model.Testing.Enum;
using JalleRen.Testing.Service;
using JalleRen.Testing.Service.ClassQuestion;
using JalleRen.Testing.Service.SubmitService;
using Newtonsoft.Json;
using Task = System.Threading.Tasks.Task;

namespace JalleRen.Testing.Manager.ClassQuestion
{
    public class ClassQuestionTestingProcess : TestingProcess, IInitTesting
    {
     
        /// <summary>
        /// The callback fires before initialization starts, so it marks the publish request and not
        /// finished setup; ConfigureAwait(false) resumes without the captured context.
        /// </summary>
        public override async Task PublishTestingAsync(PublishTestingDto dto)
        {
            SuccessCallback?.Invoke();
           await Task.Run(() =>
            {
                //初始化总人数、学生装载器
                InitTestingData(dto, dto.Students);
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// Creates a new InitClassQuestionService on every call.
        /// </summary>
        public void InitTestingData<T>(T t, List<StudentDto> students)
        {
            IInitService initTest = new InitClassQuestionService() ;
            initTest.InitTesting(t, students);
        }

        public override void StudentSubmitAnswer(SubmitAnswerDto dto)
        {
            TestingService.StudentSubmitAnswer(dto);
        }

        public override void StudentSubmitTesting(string testingId, string studentId)
        {
            TestingService.StudentSubmitTesting(testingId, studentId, TestingSource.ClassQuestion);
        }

        public override void EndTesting(string testingId)
        {
            TestingService.EndTesting(testingId, TestingSource.ClassQuestion);
        }
    }
}
