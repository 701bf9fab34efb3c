/*
 * Links a numeric id and a string storage id to a paper, its title, its question count, the
 * course, the subject and the report mode.
 */
using Teaching.Model.Testing.Enum;

namespace Teaching.Model.Testing
{
    public class RemoteTesting
    {
        public int Id { get; set; }

        /// <summary>
        /// 云端CloudSql 对应 Testing_
        /// </summary>
        public string StorageId { get; set; }

        public string PaperId { get; set; }

        public string Title { get; set; }

        public int QuestionTotal { get; set; }

        public int CourseId { get; set; }

        public int SubjectId { get; set; }

        public TestingMode Model { get; set; }
    }
}
