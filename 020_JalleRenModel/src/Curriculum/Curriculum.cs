namespace JalleRen.Model.Curriculum
{
    public class Curriculum
    {
        /// <summary>
        /// -1 means the Id is not assigned yet, because 0 could be a valid Id.
        /// </summary>
        public int Id { get; set; } = -1;

        public string ClassroomId { get; set; }

        /// <summary>
        /// 课程名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 年级ID
        /// </summary>
        public int GradeId { get; set; }

        /// <summary>
        /// 年级名称
        /// </summary>
        public string GradeName { get; set; }

        /// <summary>
        /// 科目ID
        /// </summary>
        public int SubjectId { get; set; }

        /// <summary>
        /// 科目名称
        /// </summary>
        public string SubjectName { get; set; }

        /// <summary>
        /// 课程ID
        /// </summary>
        public int CourseId { get; set; }

        /// <summary>
        /// 课程名称
        /// </summary>
        public string CourseName { get; set; }

        /// <summary>
        /// 班级ID
        /// </summary>
        public int ClassId { get; set; }

        /// <summary>
        /// 班级名称
        /// </summary>
        public string ClassName { get; set; }

        /// <summary>
        /// 版本ID
        /// </summary>
        public int TextbookVersionId { get; set; }

        /// <summary>
        /// 版本名称
        /// </summary>
        public string TextbookVersionName { get; set; }

        /// <summary>
        /// 课本ID
        /// </summary>
        public int TextbookId { get; set; }

        /// <summary>
        /// 课本名称
        /// </summary>
        public string TextbookName { get; set; }

        /// <summary>
        /// 章节ID
        /// </summary>
        public int CatalogId { get; set; }

        /// <summary>
        /// 章节名称
        /// </summary>
        public string CatalogName { get; set; }

        /// <summary>
        /// 章节路径
        /// </summary>
        public string CatalogPath { get; set; }

        /// <summary>
        /// 创作者ID
        /// </summary>
        public string CreatorId { get; set; }

        /// <summary>
        /// 创作者姓名
        /// </summary>
        public string CreatorName { get; set; }

        /// <summary>
        /// 是否已结束
        /// </summary>
        public bool Overed { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public string CreateTime { get; set; }

        /// <summary>
        /// 上次课堂活动记录时间
        /// </summary>
        public string UpdateTime { get; set; }

        /// <summary>
        /// 备课开始时间
        /// </summary>
        public string BeginTime { get; set; }

        /// <summary>
        /// 备课结束时间
        /// </summary>
        public string EndTime { get; set; }

        /// <summary>
        /// 班级的学生人数上限
        /// </summary>
        public int Maximum { get; set; }

        /// <summary>
        /// 是否展示最大人数对话框 - 每次创建班级课堂展现
        /// </summary>
        public bool ShowMaximum { get; set; }

        /// <summary>
        /// 是否展示分组引导框
        /// </summary>
        public bool ShowClassroomGroupGuidePopup { get; set; }

        /// <summary>
        /// 客户端ID
        /// </summary>
        public string ClientId { get; set; }
    }
}
