using System.Collections.Generic;
using JalleRen.Model.Testing.Behavior;
using JalleRen.Model.Testing.Enum;

namespace JalleRen.Testing.Service
{
    public partial class TestingService
    {
        /// <summary>
        /// Ordering: students with more perfect plus partial answers come first. On a tie, a
        /// student who is not OFFLINE comes before an OFFLINE one. After that, students are
        /// ordered by the capitalized initial of the cached student.
        /// </summary>
        public class ClassQuestionStatisticStudentCompare : IComparer<ClassQuestionStatisticStudent>
        {
            int IComparer<ClassQuestionStatisticStudent>.Compare(ClassQuestionStatisticStudent x, ClassQuestionStatisticStudent y)
            {
                if (x.PerfectCount + x.PartialCount > y.PerfectCount + y.PartialCount)
                {
                    return -1;
                }
                if (x.PerfectCount + x.PartialCount < y.PerfectCount + y.PartialCount)
                {
                    return 1;
                }
                if (x.AnswerState != ClassQuestionAnswerStatus.OFFLINE && y.AnswerState == ClassQuestionAnswerStatus.OFFLINE)
                {
                    return -1;
                }
                if (x.AnswerState == ClassQuestionAnswerStatus.OFFLINE && y.AnswerState != ClassQuestionAnswerStatus.OFFLINE)
                {
                    return 1;
                }
                // A student who is not in the cache gives a null name; string.Compare puts null
                // before any string.
                var xName = GetStudentDtoByStudentId(x.Id)?.CapitalizeInitial;
                var yName = GetStudentDtoByStudentId(y.Id)?.CapitalizeInitial;
                return string.Compare(xName, yName);
            }
        }
    }
}
