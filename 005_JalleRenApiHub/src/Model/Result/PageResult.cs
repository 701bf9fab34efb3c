/*
 * Generic page of results: the page's Items plus current page, page size, total item count and
 * total page count.
 */
using System.Collections.Generic;

namespace JalleRen.ApiHub.Model.Result
{
    public class PageResult<T>
    {
        public int CurrentPage { get; set; }

        public int PageSize { get; set; }

        public int TotalSize { get; set; }

        public int TotalPage { get; set; }

        public List<T> Items { get; set; }
    }
}
