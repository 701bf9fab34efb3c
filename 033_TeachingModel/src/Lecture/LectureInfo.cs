using System;

namespace Teaching.Model.Lecture
{
    /// <summary>
    /// Marked Serializable so it works with binary and other runtime serialization.
    /// </summary>
    [Serializable]
    public class LectureInfo
    {
        public long Id { get; set; }	//数据库ID
        public int UserId { get; set; }	//当前登录用户
        public int? VersionId { get; set; }	 //课本版本id
        public int CourseId { get; set; }		//科目id
        public int? TextbookId { get; set; }		//课本id
        /// <summary>
        /// Null means the count over all catalogs; a positive id limits it to that catalog.
        /// </summary>
        public int? CatalogId { get; set; }	//=null 量大所有 >0目录下数量
        public string CatalogPath { get; set; }	//目录路径
        public string MaterialType { get; set; }	//素材类型 4课件 0 普通资料
        /// <summary>
        /// Nullable, with -1 marking a top-level node.
        /// </summary>
        public Nullable<long> ParentId { get; set; }	//父节点 -1顶级节点
        public string Title { get; set; }
        public string MaterialSource { get; set; }	//资源编号
        public int MaterialId { get; set; }	// 资源id
        public int Ordinal { get; set; }	//顺序
        public long CreatedTime { get; set; }	//添加时间
    }
}
