/*
 * Uploads the open presentation as a lecture after the user enters a title and picks a folder. The
 * chosen folder is stored on the shared main view model, and btnSure_Click reads it from there.
 * btnSure_Click checks the title and the file on disk, uploads the file to OSS and posts its
 * metadata to the lecture endpoint. It then either explains the server's refusal or follows the
 * upload progress to get a lecture id, closes the form and shows a tips dialog. The Border
 * handlers let the user drag the host form while the mouse is captured.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using JalleRen.Core.Helpers;
using Newtonsoft.Json;
using PowerPointAddIn.Core.Helper;
using PowerPointAddIn.Model;
using PowerPointAddIn.Model.Enum;
using PowerPointAddIn.ViewModel;

namespace PowerPointAddIn.Windows.UserControls
{
    /// <summary>
    ///     SavePrepareLessonUC.xaml 的交互逻辑
    /// </summary>
    public partial class SavePrepareLessonUC
    {

        /// <summary>
        /// The hosting form: both close buttons close it, and its handle is used when the user
        /// drags the title area.
        /// </summary>
        private SavePrepareLessonForm savePrepareLessonForm;

        public SavePrepareLessonUC(SavePrepareLessonForm savePrepareLessonForm)
        {
            this.savePrepareLessonForm = savePrepareLessonForm;
            this.InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            savePrepareLessonForm.Close();
        }

        /// <summary>
        /// A selected tree node whose data is a TempFolderDto becomes the view model's current
        /// folder, which btnSure_Click sends as tempFolderId. With no current run time the
        /// selection is ignored.
        /// </summary>
        private void TvPLChapters_Selected(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource is FrameworkElement element && element.DataContext is TempFolderDto item)
            {
                var runTime = ThreadCache.CurrRunTime;
                if (runTime != null && runTime.MainUC.mainUC_Wpf.ViewModel.CurrTempFolder != item)
                {
                    runTime.MainUC.mainUC_Wpf.ViewModel.CurrTempFolder = item;
                }
            }

        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            savePrepareLessonForm.Close();
        }

        private void btnSure_Click(object sender, RoutedEventArgs e)
        {
            var runTimeInfo = ThreadCache.CurrRunTime;

            if (runTimeInfo == null)
            {
                return;
            }

            // Trimmed first, so a title made only of whitespace is rejected like an empty one.
            var name = tb_Name.Text.Trim();
            if (string.IsNullOrEmpty(name))
            {
                ThreadCache.WarningMessage("标题不能为空", runTimeInfo.MainUC.mainUC_Wpf);
                return;
            }

            var mainUCViewModel = runTimeInfo.MainUC.mainUC_Wpf.ViewModel;
            // The active presentation's path on disk; a presentation that has never been saved has
            // no file there, so the user is asked to save first.
            var sourcePath = ThreadCache.ActivePresentationFullName;
            var filePath = sourcePath;
            if (!File.Exists(filePath))
            {
                ThreadCache.WarningMessage("无法找到该文件，请保存后再次上传", runTimeInfo.MainUC.mainUC_Wpf);
                return;
            }
            var fileInfo = new FileInfo(filePath);
            var size = fileInfo.Length;
            // The extension is sent without its dot, for example ".pptx" becomes "pptx".
            var extension = fileInfo.Extension.Substring(1);

            ThreadCache.LogInfo.Info("上传文件");
            // The relative path returned by the upload becomes relativePath in the metadata; on
            // failure nothing is posted.
            if (!OssHelper.OssHelperInst.UploadFileToOSS(sourcePath, out var filePath1, out var SourceUrl))
            {
                ThreadCache.WarningMessage("上传失败", runTimeInfo.MainUC.mainUC_Wpf);
                return;
            }

            ThreadCache.LogInfo.Info("上传文件成功");
            // A single UPLOAD entry that describes the local file by its size, extension, title,
            // uploaded path, MD5 and lower-case SHA1.
            var uploadFileData = new List<UpdatePrepareLessonDto>
            {
                new UpdatePrepareLessonDto
                {
                    type = "UPLOAD",
                    uploadFile = new UploadFileDto
                    {
                        size = size,
                        extension = extension,
                        name = name,
                        relativePath = filePath1,
                        hash = HashHelper.MD5File(filePath),
                        hashSha1 = HashHelper.SHA1File(filePath).ToLower()
                    }
                }
            };




            object data = new { source = "LECTURE_PPT", courseId = mainUCViewModel.CurrSubject.CourseId, tempFolderId = mainUCViewModel.CurrTempFolder.Id, data = uploadFileData };
            // When the current folder's Id is 0, tempFolderId is left out of the request instead
            // of being sent as 0.
            if (mainUCViewModel.CurrTempFolder.Id == 0)
            {
                data = new { source = "LECTURE_PPT", courseId = mainUCViewModel.CurrSubject.CourseId, data = uploadFileData };
            }
            var resultWrapper = HttpClientHelper.Post<object>("/ibook/upload/lecture", data, RestSharp.DataFormat.Json);
            // A body that is not an integer leaves r at 0. A positive numeric body skips the
            // failure branch even if Success is false; for example, Success false with body "57"
            // carries on with r = 57.
            int.TryParse(resultWrapper.Body.ToString(), out var r);
            if (!resultWrapper.Success && !(r > 0))
            {
                // Code 1245 carries a JSON body with usedCapacity and totalCapacity. These are
                // formatted for display in a confirm dialog, and only ENSURE opens the exchange
                // page.
                if (resultWrapper.Code == 1245)
                {
                    dynamic jsonobj = JsonConvert.DeserializeObject(resultWrapper.Body.ToString());
                    object usedCapacity = ExtensionUtil.GetFileSizeName(jsonobj["usedCapacity"].ToString());

                    object totalCapacity = ExtensionUtil.GetFileSizeName(jsonobj["totalCapacity"].ToString());

                    // Reuses the main control's existing WarningForm when there is one and builds
                    // a new one only otherwise.
                    var warningForm = ThreadCache.CurrRunTime.MainUC.mainUC_Wpf.WarningForm ?? new WarningForm();
                    // Invoke runs on the warning control's dispatcher and waits until the modal
                    // dialog closes and its result is handled.
                    warningForm.warningUC.Dispatcher.Invoke(new Action(() =>
                    {
                        var content = $"抱歉，您的空间不足({usedCapacity}/{totalCapacity})，可以使用学豆兑换云盘空间哦";
                        warningForm.IsConfirm = true;
                        warningForm.Content = content;
                        warningForm.Title = "提示";
                        warningForm.IsShowIcon = false;
                        warningForm.warningUC.tbContent.Text = content;
                        warningForm.warningUC.tbTitle.Text = "提示";
                        warningForm.warningUC.warningImg.Visibility = Visibility.Collapsed;
                        warningForm.warningUC.confirmButton.Visibility = Visibility.Visible;
                        warningForm.warningUC.warningButton.Visibility = Visibility.Collapsed;

                        warningForm.ShowDialog();
                        switch (warningForm.RetCode)
                        {
                            case ConfirmWindowRetCode.ENSURE:
                                SSOHelper.JumpExchange();
                                break;
                            case ConfirmWindowRetCode.CANCEL:
                                break;
                            case ConfirmWindowRetCode.CLOSE:
                                break;
                        }
                    }));
                    return;
                }
                // The server message is cut at the first "<br", so "A<br/>B" shows "A"; a message
                // that starts with "<br" is shown whole.
                if (HttpClientHelper.HandleMessage(resultWrapper.Success, resultWrapper.Message))
                {
                    var splitIndex = resultWrapper.Message.IndexOf("<br", StringComparison.Ordinal);
                    var message = resultWrapper.Message;
                    if (splitIndex > 0)
                    {
                        message = resultWrapper.Message.Substring(0, splitIndex);
                    }
                    ThreadCache.WarningMessage(message, runTimeInfo.MainUC.mainUC_Wpf);
                }
                return;
            }


            // The positive r from the post identifies the upload; this stops when the progress
            // check fails, or when no positive lecture id comes back.
            if (!mainUCViewModel.GetUploadProgress(r)) return;

            var lectureId = mainUCViewModel.GetUploadLectureId(r);

            if (!(lectureId > 0)) return;
            // Closes the form through the run time's reference, then records the new lecture id
            // before the tips dialog opens.
            runTimeInfo.MainUC.mainUC_Wpf.SavePrepareLessonForm.Close();
            runTimeInfo.CurrLectureId = lectureId;
            // The tips dialog is opened from a pool thread that marshals onto the main control's
            // dispatcher, so it is queued there instead of being opened inside this click handler.
            Task.Run(() =>
            {
                runTimeInfo.MainUC.mainUC_Wpf.Dispatcher.Invoke(new Action(() =>
                {
                    var saveTtipsForm = new SaveTtipsForm(460, 280);
                    saveTtipsForm.ShowDialog();
                }));
            });
        }

        /// <summary>
        /// Mouse capture keeps move events coming even when the pointer leaves the border during a
        /// fast drag.
        /// </summary>
        private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is UIElement target)
            {
                target.CaptureMouse();
            }
        }

        private void Border_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // Each move made with the left button held hands the form's handle to MoveWindow;
                // the capture is released when the button goes up.
                ThreadCache.MoveWindow(savePrepareLessonForm.Handle);
            }
        }

        private void Border_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (sender is UIElement target)
            {
                target.ReleaseMouseCapture();
            }
        }

    }
}
