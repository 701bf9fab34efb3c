/*
 * Plain data holder for one service entry of a user: identifiers, start and end values stored as
 * long, product fields as strings and a day count, with no logic.
 */
namespace JalleRen.Core.Model.UserService
{
    public class UserService
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public long StartDate { get; set; }
        public long EndDate { get; set; }
        public string StageId { get; set; }
        public string ProductRank { get; set; }
        public string ProductType { get; set; }
        public string Trail { get; set; }
        public string LiveService { get; set; }
        public string EktProductEnum { get; set; }
        public int LeftDay { get; set; }
    }
}
