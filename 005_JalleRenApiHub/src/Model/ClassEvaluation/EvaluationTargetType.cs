/*
 * Says whether an evaluation targets one student or a group.
 */
namespace JalleRen.ApiHub.Model.ClassEvaluation
{
    public enum EvaluationTargetType
    {
        STUDENT,

        GROUP
    }
}
