/*
 * Items starts empty, so a page with no data still yields a usable list.
 */
using System.Collections.Generic;

namespace PowerPointAddIn.Model
{
    /// <summary>
    /// 分页数据：当前页的数据和总条数
    /// </summary>
    public class PageListWrapper<T>
    {
        public List<T> Items { get; set; } = new List<T>();

        public int TotalSize { get; set; }
    }
}
