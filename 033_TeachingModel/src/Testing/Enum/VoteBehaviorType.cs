namespace Teaching.Model.Testing.Enum
{
    /// <summary>
    /// 投票行为类型
    /// </summary>
    public enum VoteBehaviorType
    {
        /// <summary>
        /// 投票点击
        /// </summary>        
        VOTE_CLICK = 0,
        /// <summary>
        /// 投票推送
        /// </summary>
        VOTE_PUSH = 1,
        /// <summary>
        /// 投票结束
        /// </summary>
        VOTE_END = 2,
    }
}
