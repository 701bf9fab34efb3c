namespace Teaching.Model.Document
{
    /// <summary>
    /// 资源服务资源模型
    /// </summary>
    public class DocumentInfo
    {
        /// <summary>
        /// Same fields as LectureInfo but with non-null ints, so a missing catalog or textbook
        /// reads as 0.
        /// </summary>
        public int Id { get; set; } //数据库id
        public int UserId { get; set; } //当前登录用户
        public int VersionId { get; set; } //课本版本id
        public int CourseId { get; set; } //科目id
        public int TextbookId { get; set; } //课本id
        public int CatalogId { get; set; } //题录id
        public string CatalogPath { get; set; } //目录路径
        public string MaterialType { get; set; } //素材类型 4课件 0 普通资料
        /// <summary>
        /// Null is allowed here, while -1 marks a top-level node.
        /// </summary>
        public int? ParentId { get; set; } //父节点 -1顶级节点
        public string Title { get; set; }
        public string MaterialSource { get; set; } //资源编号
        public int MaterialId { get; set; } // 资源id
        public int Ordinal { get; set; } //顺序
        public long CreatedTime { get; set; } //添加时间
    }
}
