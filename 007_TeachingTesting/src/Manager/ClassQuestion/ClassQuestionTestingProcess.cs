/*
 * Drives a class question through its lifecycle: publishing, answer and testing submission, and
 * ending, all passed to shared testing services under the ClassQuestion source. Publishing reports
 * success before initialization runs.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Teaching.Model;
using Teaching.Model.Testing;
using Teaching.Model.Testing.Enum;
using Teaching.Testing.Manager.Factory;
using Teaching.Testing.Service;
using Teaching.Testing.Service.ClassQuestion;

namespace Teaching.Testing.Manager.ClassQuestion
{
    /// <summary>
    /// 班级提问习题单过程
    /// </summary>
    public class ClassQuestionTestingProcess : TestingProcess, IInitTesting
    {
        /// <inheritdoc />
        public override async Task PublishTestingAsync(PublishTestingDto dto)
        {
            // The success callback runs first, so it fires even if initialization later fails.
            // That failure surfaces only through the returned task.
            SuccessCallback?.Invoke();
            // The whole dto is passed as the generic argument, together with its own student list.
            await Task.Run(() => { InitTestingData(dto, dto.Students); }).ConfigureAwait(false);
        }

        /// <inheritdoc />
        public void InitTestingData<T>(T t, List<StudentDto> students)
        {
            IInitService service = new InitClassQuestionService();
            service.InitTesting(t, students);
        }

        /// <inheritdoc />
        public override async Task StudentSubmitAnswerAsync(SubmitAnswerDto dto)
        {
            // The synchronous submission runs on the thread pool, so the caller is not blocked.
            await Task.Run(() => { TestingService.StudentSubmitAnswer(dto); }).ConfigureAwait(false);
        }

        /// <inheritdoc />
        public override async Task StudentSubmitTestingAsync(string testingId, string studentId)
        {
            await Task.Run(() => { TestingService.StudentSubmitTesting(testingId, studentId, TestingSource.ClassQuestion); })
                .ConfigureAwait(false);
        }

        /// <inheritdoc />
        public override void EndTesting(string testingId)
        {
            // Ending runs synchronously on the caller's thread, unlike the two submission methods.
            TestingService.EndTesting(testingId, TestingSource.ClassQuestion);
        }
    }
}
