/*
 * Holds a group with its class and member list; each GroupMembers row links back through GroupId,
 * marks whether that member leads, and can carry the full StudentDto alongside the bare student id
 * and name.
 */
using System.Collections.Generic;

namespace JalleRen.Model
{
    public class GroupSimpleDto
    {
        public int GroupId { get; set; }

        public string GroupName { get; set; }

        public int ClassId { get; set; }

        /// <summary>
        /// 小组成员
        /// </summary>
        public List<GroupMembers> Members { get; set; }
    }

    public class GroupMembers
    {
        public int Id { get; set; }

        public int GroupId { get; set; }

        public string StudentId { get; set; }

        public string StudentName { get; set; }

        public bool Leader { get; set; }

        public  StudentDto Student { get; set; }
    }
}
