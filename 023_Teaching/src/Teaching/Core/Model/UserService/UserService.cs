/*
 * Plain data holder for one user service record: ids and names as strings, start and end as long
 * values, product fields as strings and LeftDay as an int, with no logic.
 */
namespace Teaching.Core.Model.UserService
{
    public class UserService
    {
        public UserService()
        {
        }
        public string Id { get; set; }
        public string Name { get; set; }

        public long StartDate { get; set; }

        public long EndDate { get; set; }

        public string StageId { get; set; }

        public string ProductRank { get; set; }
        public string ProductType { get; set; }

        public string Trail { get; set; }

        public string LiveService { get; set; }
        //产品代码
        public string EktProductEnum { get; set; }

        public int LeftDay { get; set; }
    }
}
