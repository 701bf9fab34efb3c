/*
 * Lets script in a page hosted in a WPF WebBrowser insert a question or fetch its answer, and is
 * COM-visible for that purpose. The view model and window are read from ThreadCache when the
 * helper is built, so the main control must already exist. Answers are fetched on a pool thread
 * and pushed into the page by evaluating a notifyWeb call on the window's dispatcher.
 */
using PowerPointAddIn.TaskPane;
using PowerPointAddIn.ViewModel;
using System;
using System.Security.Permissions;
using System.Threading;
using System.Windows.Controls;
using PowerPointAddIn.Model;
using System.Drawing;
using RestSharp;

namespace PowerPointAddIn.Core.Helper
{
    /// <summary>
    /// WebBrowser相关操作
    /// </summary>
    [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
    [System.Runtime.InteropServices.ComVisible(true)]
    public class WebBrowserHelper
    {
        private readonly MainUCViewModel viewModel;

        private readonly WebBrowser web;

        private readonly MainUcWpf window;

        public WebBrowserHelper(WebBrowser web)
        {
            this.web = web;
            this.viewModel = ThreadCache.CurrRunTime.MainUC.mainUC_Wpf.ViewModel;
            this.window = ThreadCache.CurrRunTime.MainUC.mainUC_Wpf;
        }

        public void InsertQuestion(long questionId)
        {
            this.viewModel.QuestionId = questionId;
            this.viewModel.InsertQuestion();
            Point location = window.QuestionForm.Location;
            // The loading form is placed at the question form's position, shifted right by 8
            // pixels when IsOffice is set and by 3 otherwise.
            window.QuestionLoadingForm.Location = new Point(location.X + (ThreadCache.IsOffice ? 8 : 3), location.Y);
            window.FormTop.ShowDialog(window.QuestionLoadingForm);
        }

        public void GetQuestionAnswer(long questionId)
        {
            viewModel.QuestionShowText = string.Empty;
            Point location = window.QuestionForm.Location;
            window.QuestionLoadingForm.Location = new Point(location.X + (ThreadCache.IsOffice ? 8 : 3), location.Y);
            // Running the request on a pool thread lets the calling script return at once; the
            // result reaches the UI through the dispatcher.
            ThreadPool.QueueUserWorkItem((_) => GetQuestionAnswer_Implement(questionId));
        }

        /// <summary>
        /// Sends the answer to the page; on failure a warning is shown and the fallback text is
        /// sent in its place. Either way the loading form is hidden.
        /// </summary>
        public void GetQuestionAnswer_Implement(long questionId)
        {
            var param = new
            {
                questionId = questionId,
                courseId = viewModel.CurrMivevoText.CourseId,
            };
            string result = string.Empty;
            var res = HttpClientHelper.Get<QuestionAnswerDto>("/ibook/bk/api/lecture-question-client/question/answer", param, true);

            if (!res.Success)
            {
                // Only the text before the first "<br" is shown, so "Not found<br/>detail" shows
                // "Not found". A message starting with "<br" is shown whole, since index 0 is not
                // above 0.
                int oldIndex = res.Message.IndexOf("<br");
                var massage = res.Message;
                if (oldIndex > 0)
                {
                    massage = res.Message.Substring(0, oldIndex);
                }
                ThreadCache.WarningMessage(massage, window);
                result = "{ \"answerHtml\": \"空\",\"explanationHtml\": \"空\" } ";
            }
            else if (res.Body == null)
            {
                ThreadCache.WarningMessage("获取试题答案失败！", window);
                result = "{ \"answerHtml\": \"空\",\"explanationHtml\": \"空\" } ";
            }
            else
            {
                if (string.IsNullOrEmpty(result))
                {
                    result = Newtonsoft.Json.JsonConvert.SerializeObject(res.Body);
                }
            }

            // The envelope is a JavaScript object literal with unquoted keys, run as script rather
            // than parsed as JSON, with the answer object embedded as its body.
            string json = "{key: 'client',page: 'question',code: 1,desc: '客户端传递试题答案信息',body:"+ result + "}";
            string jxCode = $"notifyWeb(" +json+ ");";
            ThreadCache.LogInfo.Info("输入试题答案信息...");
            window.Dispatcher.Invoke(() =>
            {
                // The script has to run on the window's UI thread, and the loading form is hidden
                // there after the page has been notified.
                web.InvokeScript("eval", new object[] {
                    jxCode
                });
                viewModel.HideQuestionLoading();
            });
        }
    }
}
