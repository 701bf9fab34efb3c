/*
 * Hosts a web page listing questions in a WebBrowser and feeds it pages of questions fetched from
 * the server. The constructor navigates to the questions route under AppSetting.Lecture with the
 * browser hidden; MyBrower_Load attaches the scripting helper, shows the browser and starts the
 * first refresh when the URL fragment ends in a segment containing "questions". Each refresh
 * queues work on the thread pool: GetQuestions fills ViewModel.QuestionList and QuestionTotalSize,
 * the list is passed as JSON to the page's notifyWeb function, and the pager is updated on the UI
 * thread. ViewModel is taken from DataContext on Loaded, so queries need that event to have run
 * first.
 */
using log4net;
using Newtonsoft.Json;
using PowerPointAddIn.Core;
using PowerPointAddIn.Core.Helper;
using PowerPointAddIn.Model;
using PowerPointAddIn.Model.Enum;
using PowerPointAddIn.TaskPane;
using PowerPointAddIn.ViewModel;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Threading;

namespace PowerPointAddIn.Windows.UserControls
{
    /// <summary>
    /// QuestionBankUC.xaml 的交互逻辑
    /// </summary>
    public partial class QuestionBankUC : UserControl
    {
        private QuestionBankForm questionBankForm;
        public MainUCViewModel ViewModel { get; set; }
        private MainUcWpf window;
        /// <summary>
        /// When false, the next RefreshQuestion call is skipped once and the flag returns to true.
        /// </summary>
        public bool isRefresh = true;
        /// <summary>
        /// Times construction up to the first completed page load; it is stopped in MyBrower_Load.
        /// </summary>
        Stopwatch sw = new Stopwatch();

        public QuestionBankUC(QuestionBankForm questionBankForm)
        {
            try
            {
                ThreadCache.LogInfo.Info("初始化试题页面");
                sw.Start();
                window = ThreadCache.CurrRunTime.MainUC.mainUC_Wpf;
                this.questionBankForm = questionBankForm;
                WebBrowserExtensions.SetWebBrowserFeatures(11);
                InitializeComponent();

                string url = AppSetting.Lecture + "/index.html#/client/questions";
                ThreadCache.LogInfo.Info("地址：" + url);
                myBrower.Navigate(new Uri(url));
                myBrower.Visibility = Visibility.Hidden;
                myBrower.Navigated += (sender, args) =>
                {
                    // Silent mode is applied again after every navigation.
                    WebBrowserExtensions.SetSilent(myBrower, true);
                };
                this.Loaded += QuestionBankUC_Loaded;
            }
            catch (Exception e)
            {
                // Errors during construction are logged and swallowed, so the form still opens.
                ThreadCache.LogInfo.Info("试题页面报错,"+e.Message,e);
            }
            // The pager reports a page index and size; the query then runs on a worker thread.
            pageControl4.Query += (page, size) => RefreshQuestionIncludeDataAsyn(page, size);
        }
        private void QuestionBankUC_Loaded(object sender, RoutedEventArgs e)
        {
            // ViewModel stays null until this runs, and GetQuestions dereferences it.
            var viewModel = this.DataContext as MainUCViewModel;
            if (viewModel != null)
            {
                this.ViewModel = viewModel;
            }
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            // Nothing happens unless the DataContext is a MainUCViewModel; otherwise the form
            // stays open.
            var viewModel = this.DataContext as MainUCViewModel;
            if (viewModel != null)
            {
                questionBankForm.Close();
                viewModel.ShowPureLoadingVisibility = Visibility.Collapsed;
                // The main view restores its previous selection, passed as a string.
                viewModel.SetSelectedIndex(viewModel.HistorySelectedIndex.ToString());
            }
        }

        private void MyBrower_Load(object sender, NavigationEventArgs e)
        {
            myBrower.ObjectForScripting = new WebBrowserHelper(myBrower);
            myBrower.Visibility = Visibility.Visible;
            var uri = e.Uri;
            ThreadCache.LogInfo.Info(uri.ToString());
            // The text after the last '/' in the fragment is tested, so "#/client/questions"
            // yields "questions".
            var scriptvalue = uri.Fragment.Substring(uri.Fragment.LastIndexOf("/") + 1);
            if (scriptvalue.Contains("questions"))
            {
                RefreshQuestion();
            }
            sw.Stop();
            ThreadCache.LogInfo.Info($"初始化结束时间：{sw.ElapsedMilliseconds}毫秒");
        }

        public void RefreshQuestion(int pageIndex = 1, int pageSize = 5)
        {
            if (!isRefresh)
            {
                isRefresh = true;
                return;
            }
            // This always requests the first page of five items.
            RefreshQuestionIncludeDataAsyn(1, 5);
        }

        /// <summary>
        /// 刷新试题（含数据查询） 异步
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        public List<string> RefreshQuestionIncludeDataAsyn(int pageIndex = 1, int pageSize = 5)
        {
            // The method returns an empty list at once; all ViewModel writes in GetQuestions then
            // happen on a pool thread.
            ThreadPool.QueueUserWorkItem(_ => RefreshQuestionIncludeData(pageIndex, pageSize));
            return new List<string>();
        }

        /// <summary>
        /// 刷新试题（含数据查询）
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        public void RefreshQuestionIncludeData(int pageIndex = 1, int pageSize = 5)
        {
            GetQuestions(pageIndex, pageSize);
            // If the query failed, QuestionList is unchanged, so the previous list is sent again.
            string reJson = JsonConvert.SerializeObject(ViewModel.QuestionList);
            // The message is a JavaScript object literal with unquoted keys and single quotes, so
            // it is passed to the page through eval.
            string result = "{key: 'client',page: 'question',code: 0,desc: '客户端传递试题列表信息',body:" + reJson + "}";
            string jsCode = "notifyWeb(" + result + ");";
            ThreadCache.LogInfo.Info("输入试题信息..");
            // This runs on a pool thread, so UI work goes through the Dispatcher; exceptions from
            // the script call come back out of Invoke and are caught below.
            try
            {
                //调用js代码
                question.Dispatcher.Invoke(() =>
               {
                   // The script is sent only while the form is visible, but the pager and loading
                   // indicator are updated either way.
                   if (questionBankForm.Visible)
                   {
                       myBrower.InvokeScript("eval", jsCode);
                   }

                   pageControl4.ShowPages(ViewModel.QuestionTotalSize, pageIndex, pageSize);
                   questionLoad.Visibility = Visibility.Hidden;
               });
            }
            catch (Exception e)
            {
                ThreadCache.LogInfo.Error("试题页面展示失败", e);
                ThreadCache.WarningMessage("展示试题失败，请关闭后再次尝试", "提示", 3 * 1000, false, ThreadCache.CurrRunTime.MainUC.mainUC_Wpf);
                // The loading indicator is hidden on failure as well, so the view is not left
                // spinning.
                question.Dispatcher.Invoke(() => questionLoad.Visibility = Visibility.Hidden);
            }
        }

        /// <summary>
        /// 获取试题
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        public List<QuestionDto> GetQuestions(int pageIndex, int pageSize)
        {
            // This local stopwatch hides the sw field, so the time logged at the end covers only
            // this query.
            Stopwatch sw = new Stopwatch();
            ThreadCache.LogInfo.Info("试题查询开始....");
            // Page indexes above 2000 are clamped to 2000, so a request for page 2500 fetches page
            // 2000.
            sw.Start();

            #region 入参拼装
            //容错
            pageIndex = pageIndex > 2000 ? 2000 : pageIndex;
            //直接查询造成的转圈
            ViewModel.QuestionShowText = "查询中......";
            //入参
            var parameter = new QuestionQueryParameter()
            {
                courseId = ViewModel.CurrMivevoText.CourseId,
                editionId = ViewModel.CurrMivevoText.VersionId,
                materialId = ViewModel.CurrMivevoText.Id,
                pageIndex = pageIndex,
                pageSize = pageSize,
                chapterId = ViewModel.CurrQuestionChapter.Id,
                orderBy = ViewModel.OrderByQuestion.Order
            };
            // A chapter Id of zero or below is replaced with 1.
            if (parameter.chapterId <= 0) { parameter.chapterId = 1; }//解决过多试题导致第一次加载不出数据的问题
            //转换
            if (!ViewModel.CurrQuestionType.Id.Equals("0"))
            {
                // A type Id of "0" leaves questionType at its default, and a difficulty Id of
                // "ALL" does the same for difficultyEnum.
                parameter.questionType = ViewModel.CurrQuestionType.Id;
            }
            if (!string.Equals(ViewModel.CurrQuestionDiff.Id, "ALL"))
            {
                parameter.difficultyEnum = ViewModel.CurrQuestionDiff.Id;
            }

            //转义时间
            switch (ViewModel.CurrYear.Id)
            {
                // "1" selects the current year, "2" the previous one, "3" two years back, "0"
                // leaves year at its default, and any other Id falls back to the current year.
                case "1":
                    parameter.year = DateTime.Now.Year;
                    break;
                case "2":
                    parameter.year = DateTime.Now.AddYears(-1).Year;
                    break;
                case "3":
                    parameter.year = DateTime.Now.AddYears(-2).Year;
                    break;
                case "0":
                    break;
                default:
                    parameter.year = DateTime.Now.Year;
                    break;
            }

            #endregion
            ResultWrapper<PageListWrapper<QuestionDto>> res = HttpClientHelper.Get<PageListWrapper<QuestionDto>>(
                "/ibook/bk/api/lecture-question-client/questions/search", parameter, true);
            // HandleMessage decides whether the message is shown; the query then returns an empty
            // list without touching QuestionList or QuestionTotalSize.
            if (!res.Success || res.Body == null)
            {
                var result = HttpClientHelper.HandleMessage(res.Success, res.Message);
                if (result)
                {
                    ThreadCache.WarningMessage(res.Message, ThreadCache.CurrRunTime.MainUC.mainUC_Wpf);
                }
                ThreadCache.LogInfo.Error($"获取试题资源时接口报错：{res.Message}");
                return new List<QuestionDto>();
            }
            ViewModel.QuestionTotalSize = res.Body.TotalSize;

            // The total is capped at 10000, so 12345 hits becomes 10000; with five items per page
            // that is 2000 pages, the same limit as the page-index clamp.
            if (ViewModel.QuestionTotalSize >= 10000)
            {
                ViewModel.QuestionTotalSize = 10000;
            }

            var questions = new List<QuestionDto>();
            // A null Items collection yields an empty page instead of an exception.
            if (res.Body.Items!=null)
            {
                questions = res.Body.Items.ToList();
            }
            // Every fetched question starts with existInChapter set to false.
            questions.ForEach(s => s.existInChapter = false);
            // A new collection replaces the old one on the pool thread rather than being edited in
            // place.
            ViewModel.QuestionList = new System.Collections.ObjectModel.ObservableCollection<QuestionDto>(questions);

            ThreadCache.LogInfo.Info($"试题查询结束：{sw.ElapsedMilliseconds}毫秒");

            return questions;
        }

    }


}
