/*
 * Code-behind for a version, textbook and chapter picker that writes choices into the
 * MainUCViewModel in its DataContext. Version and textbook clicks fill the Temp selections, and a
 * chapter click copies them into the Curr selections along with the chapter. It also passes
 * mouse-wheel input from an inner ScrollViewer on to the outer list.
 */
using PowerPointAddIn.Model;
using PowerPointAddIn.ViewModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PowerPointAddIn.Windows.UserControls
{
    /// <summary>
    /// SetMivevoChapterUC.xaml 的交互逻辑
    /// </summary>
    public partial class SetMivevoChapterUC : UserControl
    {
        public SetMivevoChapterUC()
        {
            InitializeComponent();
            // The popup flag is reset only if a MainUCViewModel is already the DataContext when
            // the constructor runs. Otherwise nothing happens here.
            if (DataContext is MainUCViewModel mainVm)
            {
                mainVm.ShowTextVersionPop = false;
            }
        }
        /// <summary>
        /// 版本点击事件
        /// </summary>
        private void MivevoVersion_Click(object sender, MouseButtonEventArgs e)
        {
            if (DataContext is MainUCViewModel mainVm)
            {
                if (sender is FrameworkElement element && element.DataContext is MivevoVersionDto version)
                {
                    // Only the temporary version changes here. CurrMivevoVersion stays as it is
                    // until a textbook or chapter is chosen.
                    mainVm.TempMivevoVersion = version;
                }
            }
        }
        private void MivevoText_Click(object sender, MouseButtonEventArgs e)
        {
            if (DataContext is MainUCViewModel mainVm)
            {
                if (sender is FrameworkElement element && element.DataContext is MivevoTextbookDto textbook)
                {
                    // Looks up the textbook's version by Id in AllVersions. If no Id matches, both
                    // TempMivevoVersion and CurrMivevoVersion become null.
                    mainVm.TempMivevoVersion = mainVm.AllVersions.FirstOrDefault(s => s.Id == textbook.VersionId);
                    mainVm.CurrMivevoVersion = mainVm.TempMivevoVersion;
                    mainVm.TempMivevoText = textbook;
                    mainVm.ShowTextVersionPop = false;
                }
            }
        }
        /// <summary>
        /// 解决该列表与外层列表的滑动冲突
        /// https://stackoverflow.com/questions/1058142/wpf-inner-scrollviewer-mousewheel-event-is-being-fired-over-and-over-to-the-oute
        /// </summary>
        private void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (sender is ScrollViewer sv)
            {
                // Builds a new MouseWheel event with the same device, timestamp and delta, and
                // raises it from this ScrollViewer so it bubbles to outer elements. The original e
                // is not marked handled.
                var mouseWheelEvt = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
                mouseWheelEvt.RoutedEvent = UIElement.MouseWheelEvent;
                mouseWheelEvt.Source = sender;
                sv.RaiseEvent(mouseWheelEvt);
            }
        }
        /// <summary>
        /// 点击更换章节
        /// </summary>
        private void Character_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (DataContext is MainUCViewModel mainVm)
            {
                // Reads e.OriginalSource instead of sender, so the chapter comes from whichever
                // element was actually clicked. Elements whose DataContext is not a ChapterDto are
                // ignored.
                if (e.OriginalSource is FrameworkElement element && element.DataContext is ChapterDto dto)
                {
                    // Shows the loading indicator, commits the temporary version and textbook as
                    // current together with the chapter, and then collapses the chapter picker.
                    mainVm.ShowLoadingVisibility = Visibility.Visible;
                    mainVm.CurrMivevoVersion = mainVm.TempMivevoVersion;
                    mainVm.CurrMivevoText = mainVm.TempMivevoText;
                    mainVm.CurrMivevoChapter = dto;
                    mainVm.ChangeMIVEVOChapterVisibility = Visibility.Collapsed;
                }
            }
        }
    }
}
