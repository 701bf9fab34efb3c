/*
 * Carries a class and subject pair, plus a client id string, as a plain object whose properties
 * can be set directly or through the two-argument constructor.
 */
namespace Lecture.Model.Curriculum
{
    public class CurriculumDto
    {
        /// <summary>
        /// ClassId
        /// </summary>
        public int ClassId { get; set; }


        /// <summary>
        /// SubjectId
        /// </summary>
        public int SubjectId { get; set; }

        /// <summary>
        /// 云客户端id
        /// </summary>
        public string ClientId { get; set; }

        public CurriculumDto()
        {
                
        }

        /// <summary>
        /// Sets only ClassId and SubjectId; ClientId stays null until assigned.
        /// </summary>
        public CurriculumDto(int classId, int subjectId)
        {
            this.ClassId = classId;
            this.SubjectId = subjectId;
        }
    }


}
