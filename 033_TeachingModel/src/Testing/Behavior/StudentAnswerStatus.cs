using Newtonsoft.Json;
using System;
using Newtonsoft.Json.Converters;
using Teaching.Model.Testing.Behavior;

namespace Teaching.Model.Testing.Behavior
{
    /// <summary>
    /// Per-student answer entry for upload, with the state written as its enum name.
    /// </summary>
    public class StudentAnswerStatus
    {
        /// <summary>
        /// 学生答题状态
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public AnswerStates AnswerState;
        
        /// <summary>
        /// 客观题答案:学生主观题用空， 举例：ABC
        /// </summary>
        public string StudentAnswer;

        /// <summary>
        /// 学生Id
        /// </summary>
        public string StudentId;
        /// <summary>
        /// 学生主观题图片
        /// </summary>
        public string AnswerUrl;

        /// <summary>
        /// 是否客观题
        /// </summary>
        public bool Objective;

        public StudentAnswerStatus()
        { }
        
        /// <summary>
        /// Converts state by name; a ClassQuestionAnswerStatus name with no match in
        /// AnswerStates, such as OFFLINE, is taken as NOTSUBMITED.
        /// </summary>
        public StudentAnswerStatus(ClassQuestionStudentAnswer ans)
        {
            AnswerStates state;
            AnswerState = System.Enum.TryParse(ans.AnswerState.ToString(), out state) ? state : AnswerStates.NOTSUBMITED;
            StudentAnswer = ans.StudentAnswer;
            StudentId = ans.StudentId;
            // Fills AnswerUrl from the answer text too, so a subjective answer's image reference
            // reaches both fields.
            AnswerUrl = ans.StudentAnswer;
            Objective = ans.Objective;
        }

        /// <summary>
        /// 学生的答题的状态
        /// </summary>
        public enum AnswerStates
        {
            /// <summary>
            /// 正确
            /// </summary>
            CORRECT = 0,
            /// <summary>
            /// 错误
            /// </summary>
            ERROR = 1,
            /// <summary>
            /// 部分正确
            /// </summary>
            PARTIAL_CORRECT = 2,
            /// <summary>
            /// 没有提交
            /// </summary>
            NOTSUBMITED
        }
    }
}
