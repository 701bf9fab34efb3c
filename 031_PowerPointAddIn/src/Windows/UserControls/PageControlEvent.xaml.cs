/*
 * Pager control. Its buttons raise Query with the neighbouring page number and the page size; the
 * owner answers by calling ShowPages, which redraws the page label and enables or disables the
 * buttons. It starts on page 1 of an empty list with the previous button disabled.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using PowerPointAddIn.Model;

namespace PowerPointAddIn.Windows.UserControls
{
    /// <summary>
    /// 分页：翻页时以（页码，每页条数）发出 Query，查询方取回数据后调用 ShowPages 刷新
    /// </summary>
    public partial class PageControlEvent : UserControl
    {
        private PageInfo pageInfo = new PageInfo(1, 1, 0);

        public PageControlEvent()
        {
            InitializeComponent();
            ShowPages(0, 1, 1);
        }

        public event Action<int, int> Query;

        public void ShowPages(int totalSize, int pageIndex, int pageSize)
        {
            pageInfo = new PageInfo(pageIndex, pageSize, totalSize);
            tbPage.Text = $"{pageInfo.PageIndex}/{pageInfo.PageCount}";
            btnPrev.IsEnabled = pageInfo.PageIndex > 1;
            btnNext.IsEnabled = pageInfo.PageIndex < pageInfo.PageCount;
        }

        /// <summary>
        /// The stored page changes only when the owner calls ShowPages, so repeated clicks before
        /// that ask for the same page again.
        /// </summary>
        private void BtnPrev_Click(object sender, RoutedEventArgs e)
        {
            Query?.Invoke(pageInfo.PageIndex - 1, pageInfo.PageSize);
        }

        private void BtnNext_Click(object sender, RoutedEventArgs e)
        {
            Query?.Invoke(pageInfo.PageIndex + 1, pageInfo.PageSize);
        }
    }
}
