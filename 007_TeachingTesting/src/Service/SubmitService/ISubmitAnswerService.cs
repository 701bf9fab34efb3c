using Teaching.Model.Testing;

namespace Teaching.Testing.Service.SubmitService
{
    /// <summary>
    /// 学生提交答案
    /// </summary>
    interface ISubmitAnswerService
    {
        /// <summary>
        /// 学生提交答案
        /// </summary>
        /// <param name="dto"></param>
        void StudentSubmitAnswer(SubmitAnswerDto dto);
    }
}
