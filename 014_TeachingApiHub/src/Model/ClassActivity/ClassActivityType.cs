namespace Teaching.ApiHub.Model.ClassActivity
{
    public enum ClassActivityType
    {
        /// <summary>
        /// 单词趣配趣看
        /// </summary>
        MATCHING,
        /// <summary>
        /// 魔力分类
        /// </summary>
        SUPER_CLASSIFY
    }
}
