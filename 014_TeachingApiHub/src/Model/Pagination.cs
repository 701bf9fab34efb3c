namespace Teaching.ApiHub.Model
{
    /// <summary>
    ///     分页实体
    /// </summary>
    public class Pagination
    {
        /// <summary>
        ///     当前位置/页码
        /// </summary>
        public int CurrentPage { get; set; }

        /// <summary>
        ///     单页数量
        /// </summary>
        public int PageSize { get; set; }
    }
}
