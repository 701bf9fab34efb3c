using System.Collections.Generic;

namespace Teaching.Model
{
    /// <summary>
    /// 班级互动：分组的实体类
    /// </summary>
    public class GroupSimpleDto
    {
        /// <summary>
        /// 分组ID Name
        /// </summary>
        public int GroupId { get; set; }

        /// <summary>
        /// 分组名称
        /// </summary>
        public string GroupName { get; set; }

        /// <summary>
        /// 班级ID ClassId
        /// </summary>
        public int ClassId { get; set; }

        /// <summary>
        /// 成员列表
        /// </summary>
        public List<GroupMembers> Members { get; set; }
    }

    /// <summary>
    /// One member of a group; GroupId here is expected to match the owning GroupSimpleDto.GroupId.
    /// </summary>
    public class GroupMembers
    {
        // 对应后台GroupMember [id]
        public int Id { get; set; }

        public int GroupId { get; set; }

        public string StudentId { get; set; }

        public string StudentName { get; set; }

        /// <summary>
        /// 队长
        /// </summary>
        public bool Leader { get; set; }

        /// <summary>
        /// Fuller student record; may be absent even when StudentId and StudentName are set.
        /// </summary>
        public StudentDto Student { get; set; }
    }
}
