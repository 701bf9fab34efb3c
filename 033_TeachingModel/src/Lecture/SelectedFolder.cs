/*
 * Links a user, held as a string id, and a course to one FolderId, with a numeric CreatedTime.
 */
namespace Teaching.Model.Lecture
{
    /// <summary>
    /// 默认文件夹类，需要添加默认文件夹时创建此对象
    /// </summary>
    public class SelectedFolder
    {
        public long Id { get; set; }
        public int CourseId { get; set; }
        public long FolderId { get; set; }
        public string UserId { get; set; }
        public long CreatedTime { get; set; }
    }
}
