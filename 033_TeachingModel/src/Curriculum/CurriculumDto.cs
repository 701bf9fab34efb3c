/*
 * Carries a class id, a subject id and a client id as one request object.
 */
namespace Teaching.Model.Curriculum
{
    public class CurriculumDto
    {
        /// <summary>
        /// 班级Id
        /// </summary>
        public int ClassId { get; set; }
        /// <summary>
        /// 学科Id
        /// </summary>
        public int SubjectId { get; set; }

        /// <summary>
        /// 客户端ID
        /// </summary>
        public string ClientId { get; set; }

        public CurriculumDto()
        {}

        /// <summary>
        /// Sets only the two ids; ClientId stays null until assigned.
        /// </summary>
        public CurriculumDto(int classId, int subjectId)
        {
            ClassId = classId;
            SubjectId = subjectId;
        }
    }
}
