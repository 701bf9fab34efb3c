/*
 * Carries a curriculum's details as mutable properties, and separately the id pair returned after
 * creation. Id starts at -1 rather than 0, so an instance whose Id was never assigned can be told
 * apart from one holding a real id. Times are kept as strings and are not parsed.
 */
namespace Teaching.Model.Curriculum
{
    public class Curriculum
    {
        //课堂id
        public string ClassroomId { get; set; }

        //id
        public int Id { get; set; } = -1;

        //课程名称
        public string Name { get; set; }

        //年级Id
        public int GradeId { get; set; }

        //年级名称
        public string GradeName { get; set; }

        //学科id
        public int SubjectId { get; set; }

        //学科名称
        public string SubjectName { get; set; }

        //专辑父LessonId
        public int CourseId { get; set; }

        //专辑父名称
        public string CourseName { get; set; }

        //创建班级id
        public int ClassId { get; set; }

        //创建班级名称
        public string ClassName { get; set; }

        //创建人id
        public string CreatorId { get; set; }

        //创建人名称
        public string CreatorName { get; set; }

        //是否结束
        public bool Overed { get; set; }

        //创建时间
        public string CreateTime { get; set; }

        //更新时间
        public string UpdateTime { get; set; }

        //开始时间戳
        public string BeginTime { get; set; }

        //结束时间
        public string EndTime { get; set; }

        //人数
        public int Maximum { get; set; }

        //显示人数
        public bool ShowMaximum { get; set; }

        //显示班级首页
        public bool ShowClassroomGroupGuidePopup { get; set; }

        //客户端ID
        public string ClientId { get; set; }
    }

    /// <summary>
    /// Holds both keys of a newly created curriculum, its integer Id and its string ClassroomId;
    /// Curriculum carries the same pair.
    /// </summary>
    public class CurriculumCreateResult
    {
        /// <summary>
        /// Unlike Curriculum.Id, this has no -1 default and starts at 0.
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// 课堂ID
        /// </summary>
        public string ClassroomId { get; set; }
    }

}
