/*
 * Describes a stage together with its subjects. Each SubjectDto repeats its stage's Id and Code,
 * so a subject taken out of the list still knows its stage.
 */
using System.Collections.Generic;

namespace PowerPointAddIn.Model
{
    /// <summary>
    /// 学段及其下的学科（我添加的课程）
    /// </summary>
    public class CourseDto
    {
        public int StageId { get; set; }

        public string StageName { get; set; }

        public string StageCode { get; set; }

        /// <summary>
        /// Starts empty rather than null, so flattening the subjects of all courses works even for
        /// a stage without any.
        /// </summary>
        public List<SubjectDto> Subjects { get; set; } = new List<SubjectDto>();
    }

    /// <summary>
    /// 学科（课程）
    /// </summary>
    public class SubjectDto
    {
        public int Id { get; set; }

        public int CourseId { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// 学段名加学科名，如“初中数学”
        /// </summary>
        public string FullName { get; set; }

        /// <summary>
        /// 是否上次使用的学科
        /// </summary>
        public bool LastUsed { get; set; }

        public int StageId { get; set; }

        public string StageCode { get; set; }
    }
}
