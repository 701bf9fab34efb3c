/*
 * Contract for services that record one student's submitted answer to a question.
 */
using JalleRen.Model.Testing;

namespace JalleRen.Testing.Service.SubmitService
{
    internal interface ISubmitAnswerService
    {
        void StudentSubmitAnswer(SubmitAnswerDto dto);
    }
}
