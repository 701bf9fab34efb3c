/*
 * Defines the contract for a testing workflow: publish a test, take single answers, hand in one
 * student's test and end the test. It also exposes an error callback that takes a message and a
 * success callback for callers to set.
 */
using System;
using System.Threading.Tasks;
using Teaching.Model.Testing;
using Teaching.Model.Testing.Report;

namespace Teaching.Testing.Manager.Factory
{
    public abstract class TestingProcess
    {
        public abstract Task PublishTestingAsync(PublishTestingDto dto);
        public abstract Task StudentSubmitAnswerAsync(SubmitAnswerDto dto);
        public abstract Task StudentSubmitTestingAsync(string testingId, string studentId);
        public abstract void EndTesting(string testingId);
        public Action<string> ErrorCallback;
        public Action SuccessCallback;
    }
}
