namespace Teaching.ApiHub.Model.Lecture
{
    /// <summary>
    /// Material query filter; paging comes from Pagination.
    /// </summary>
    public class LectureCondition : Pagination
    {
        /// <summary>
        /// 用户id
        /// </summary>
        public string UserId { get; set; }
        /// <summary>
        /// 课程id
        /// </summary>
        public int CourseId { get; set; }
        /// <summary>
        /// 是否有草稿本
        /// </summary>
        public bool NetPad { get; set; }
        /// <summary>
        /// 是否是叶子节点
        /// </summary>
        public bool Leaf { get; set; }
    }

}
