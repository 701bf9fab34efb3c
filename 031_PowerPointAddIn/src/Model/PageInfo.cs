namespace PowerPointAddIn.Model
{
	public class PageInfo
	{
		/// <summary>
		/// PageIndex is stored as passed and is not checked against PageCount.
		/// </summary>
		public PageInfo(int pageIndex, int pageSize, int itemCount)
		{
			PageIndex = pageIndex;
			PageSize = pageSize;
			ItemCount = itemCount;
			// Page count rounds up, so 25 items at 10 per page gives 3 pages; 0 items gives 0
			// pages.
			PageCount = (int) System.Math.Ceiling(itemCount * 1d / pageSize);
		}


		/// <summary>
		///     页面条数
		/// </summary>
		public int PageSize { get; set; }

		/// <summary>
		///     总页数
		/// </summary>
		public int PageCount { get; set; }

		/// <summary>
		///     总条数
		/// </summary>
		public int ItemCount { get; set; }

		/// <summary>
		///     当前页数
		/// </summary>
		public int PageIndex { get; set; }
	}
}
