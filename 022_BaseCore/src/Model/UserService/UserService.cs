/*
 * Holds one service record as plain settable properties with no logic; StartDate and EndDate are
 * stored as long numbers and LeftDay as an int, with no conversion or check linking them.
 */
namespace BaseCore.Model.UserService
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
