/*
 * Lists the two class activity kinds a usage record can carry.
 */
namespace JalleRen.ApiHub.Model.ClassActivity
{
    public enum ClassActivityType
    {
        MATCHING,

        SUPER_CLASSIFY
    }
}
