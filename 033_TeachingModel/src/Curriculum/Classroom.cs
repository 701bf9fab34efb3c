/*
 * Holds one classroom session as a plain data record: teacher and class ids, status, creation time
 * as text, and its Curriculum, which may be null.
 */
using Newtonsoft.Json;

namespace Teaching.Model.Curriculum
{
    public class Classroom
    {
        //课堂id
        public string Id { get; set; }

        //教师id
        public string TeacherId { get; set; }

        //班级id
        public int ClassId { get; set; }

        //课堂状态
        public string Status { get; set; }

        //课堂创建时间
        public string CreateTime { get; set; }

        //课程(创建若失败返回空)
        public Curriculum Curriculum { get; set; }
    }
}
