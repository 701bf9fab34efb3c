/*
 * Abstract contract for one testing session's lifecycle: publish a test asynchronously, take
 * single answers, take a student's whole-paper hand-in, and end the test, with public callbacks
 * for failure (with a message) and success.
 */
using System;
using System.Runtime;
using System.Threading.Tasks;
using JalleRen.Core.Helpers;
using JalleRen.Model.Testing;
using JalleRen.Model.Testing.Enum;
using JalleRen.Repository.Cache;
using JalleRen.Repository.File;
using JalleRen.Testing.Service;
using JalleRen.Testing.Service.ReportService;
using Newtonsoft.Json;
using JalleRen.Service.DAO;

namespace JalleRen.Testing.Manager.Factory
{
    /// <summary>
    /// 答题过程抽象类 - 发布考试 - 提交答题
    /// </summary>
    public abstract class TestingProcess
    {

        protected TestingProcess()
        {
        }
        public Action<string> ErrorCallback;

        public Action SuccessCallback;

        /// <summary>
        /// 发布考试
        /// </summary>
        public abstract Task PublishTestingAsync(PublishTestingDto dto);

        /// <summary>
        /// 学生答题
        /// </summary>
        public abstract void StudentSubmitAnswer(SubmitAnswerDto dto);

        /// <summary>
        /// Hands in the whole paper for one student, as opposed to StudentSubmitAnswer, which
        /// records one question's answer.
        /// </summary>
        public abstract void StudentSubmitTesting(string testingId, string studentId);

        /// <summary>
        /// 结束考试
        /// </summary>
        public abstract void EndTesting(string testingId);
    }
}
