/*
 * Vote actions, named like the VOTE_* event tracking types.
 */
namespace JalleRen.Model.Testing.Enum
{
    public enum VoteBehaviorType
    {
        VOTE_CLICK,
        VOTE_PUSH,
        VOTE_END
    }
}
