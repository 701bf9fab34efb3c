/*
 * Saves the presentation open in PowerPoint back to its lesson-preparation resource. SaveLecture
 * first saves the document to disk. When no resource id is known yet, it matches the file name
 * against the view model's resources (top level and visible children): one match supplies the id,
 * while none or several open the save-lesson dialog instead. SavePrepareLesson then hashes the
 * file and skips the upload when the MD5 equals the stored archive hash. Otherwise it uploads the
 * file through OssHelper and sends the key, size and hashes to the update-lecture endpoint. Both
 * save paths log exceptions and rethrow them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using PowerPointAddIn.Core;
using PowerPointAddIn.ViewModel;
using PowerPointAddIn.Windows;
using _Application = Microsoft.Office.Interop.PowerPoint.Application;
using _Shape = Microsoft.Office.Interop.PowerPoint.Shape;
using RestSharp;
using JalleRen.Core.Helpers;
using System.IO;
using PowerPointAddIn.Model;

namespace PowerPointAddIn.Core.Helper
{
    public  class PreservationHelper
    {
        #region 单例
        private static PreservationHelper _preservationHelperInst;

        public static PreservationHelper PreservationHelperInst
        {
            get
            {
                if(_preservationHelperInst == null)
                {
                    _preservationHelperInst = new PreservationHelper();
                }
                return _preservationHelperInst;
            }
        }

        #endregion

        /// <summary>
        /// 备课中-保存和修改备课资源信息
        /// </summary>
        public void SaveLecture()
        {
            RunTimeInfo runTimeInfo = ThreadCache.CurrRunTime;
            ThreadCache.LogInfo.Info(string.Format("获取当前运行时信息:{0}", runTimeInfo));
            // A subject id of zero or below means no subject is selected, so nothing is closed or
            // saved.
            if(runTimeInfo != null && runTimeInfo.MainUC.mainUC_Wpf.ViewModel.CurrSubject.Id <= 0)
            {
                return;
            }
            if (runTimeInfo != null && runTimeInfo.MainUC != null)
            {
                runTimeInfo.MainUC.mainUC_Wpf.QuestionLoadingForm?.Hide();
                runTimeInfo.MainUC.mainUC_Wpf.QuestionForm?.Close();
            }
            try
            {
                // Saving first makes the file on disk match the open document, so the hash and
                // upload in SavePrepareLesson use the current content.
                if (ThreadCache.ActivePresentation.Saved != MsoTriState.msoTrue)
                {
                    ThreadCache.ActivePresentation.Save();
                }


                if (runTimeInfo == null)
                {
                    ThreadCache.WarningMessage("未能获取运行时信息，请重试!", ThreadCache.CurrRunTime?.MainUC?.mainUC_Wpf);
                    return;
                }
                // CurrLectureId above zero means the document is already tied to a resource, so
                // the lookup is skipped and the save goes straight to SavePrepareLesson.
                if (runTimeInfo.CurrLectureId <= 0)//新备课资源
                {
                    string currFileName = ThreadCache.ActivePresentationName;//当前文档名称(文件名称加文件后缀)
                    MainUCViewModel mainUCViewModel = runTimeInfo.MainUC.mainUC_Wpf.ViewModel;
                    List<long> bkResourceIdList = new List<long>();//查找到资源id集合
                    if (mainUCViewModel.BkResourceList == null)
                    {
                        ThreadCache.WarningMessage("未能查询到相关教材信息，请前往备课首页添加后再次上传!", ThreadCache.CurrRunTime.MainUC.mainUC_Wpf);
                        return;
                    }
                    foreach (ResourcesDto resourcesDto in mainUCViewModel.BkResourceList)
                    {
                        if (IsExistenceFile(resourcesDto, currFileName))
                        {
                            bkResourceIdList.Add(resourcesDto.Id);
                        }
                        // Children are searched only when the parent's ChildVisibility is Visible,
                        // so resources under a collapsed parent are never matched.
                        if (resourcesDto.ChildVisibility == Visibility.Visible)
                        {
                            foreach (ResourcesDto childResourcesDto in resourcesDto.ChildList)
                            {
                                if (IsExistenceFile(childResourcesDto, currFileName))
                                {
                                    bkResourceIdList.Add(childResourcesDto.Id);
                                }
                            }
                        }
                    }

                    // Exactly one match fixes CurrLectureId for later saves. For example,
                    // "unit1.pptx" matching a single resource titled "unit1" sets that resource's
                    // id and then uploads.
                    if (bkResourceIdList.Count == 1)
                    {
                        runTimeInfo.CurrLectureId = bkResourceIdList.FirstOrDefault();
                    }
                    else if (bkResourceIdList.Count > 1)
                    {
                        // With several matches or none, nothing is uploaded here and the dialog
                        // takes over. The duplicate-name tip is shown only when there are several
                        // matches.
                        SavePrepareLessonShow(true);//存在多个资源 保存备课弹窗
                        return;
                    }
                    else
                    {
                        SavePrepareLessonShow(false);//不存在资源 保存备课弹窗
                        return;
                    }
                }
                SavePrepareLesson();//保存备课
            }
            catch (Exception ex)
            {
                ThreadCache.LogInfo.Error("保存或修改备课资源", ex);
                throw;
            }

        }

        /// <summary>
        /// The file counts as matching when the title plus either extension of the same family
        /// equals the file name, e.g. title "unit1" with extension "pptx" matches "unit1.ppt" and
        /// "unit1.pptx". The comparison ignores letter case.
        /// </summary>
        private bool IsExistenceFile(ResourcesDto resourcesDto, string currFileName)
        {
            // A null extension never matches, and extensions outside the ppt and doc families fall
            // to default and never match either.
            if (resourcesDto.Extension == null)
            {
                return false;
            }

            currFileName = currFileName.ToLower();
            switch (resourcesDto.Extension.ToLower())
            {
                case "ppt":
                case "pptx":
                    if ((resourcesDto.Title + ".ppt").ToLower().Equals(currFileName) || (resourcesDto.Title + ".pptx").ToLower().Equals(currFileName))
                    {
                        return true;
                    }
                    break;
                case "doc":
                case "docx":
                    if ((resourcesDto.Title + ".doc").ToLower().Equals(currFileName) || (resourcesDto.Title + ".docx").ToLower().Equals(currFileName))
                    {
                        return true;
                    }
                    break;
                default:
                    return false;
            }
            return false;
        }

        /// <summary>
        /// Prefills and shows the save-lesson dialog on its control's dispatcher thread. It shows
        /// nothing when there is no runtime info or AllCourse is empty.
        /// </summary>
        private void SavePrepareLessonShow(bool isShowTip)
        {
            RunTimeInfo runTimeInfo = ThreadCache.CurrRunTime;
            if (runTimeInfo == null) { return; }
            ThreadCache.LogInfo.Info("开始保存备课弹窗");
            MainUCViewModel mainUCViewModel = runTimeInfo.MainUC.mainUC_Wpf.ViewModel;
            if (!mainUCViewModel.AllCourse.Any())
            {
                return;
            }
            SavePrepareLessonForm savePrepareLessonForm = runTimeInfo.MainUC.mainUC_Wpf.SavePrepareLessonForm;
            string currFileName = ThreadCache.ActivePresentationName;//当前文档名称(文件名称加文件后缀)
            //判断文件是否带有文件后缀
            if (currFileName.LastIndexOf('.') > 0)
            {
                // Reached only when a dot comes after the first character, so "unit1.pptx" becomes
                // "unit1" while ".pptx" stays whole.
                currFileName = currFileName.Substring(0, currFileName.LastIndexOf('.'));
            }
            savePrepareLessonForm.savePrepareLessonUC1.Dispatcher.Invoke(() =>
            {
                // The current temp folder is picked from the first AllTempFolder entry using
                // CurrFolder's id, before SetTempFolder runs.
                mainUCViewModel.CurrTempFolder = mainUCViewModel.GetTempFolderById(mainUCViewModel.AllTempFolder.FirstOrDefault(), mainUCViewModel.CurrFolder.Id);
                mainUCViewModel.SetTempFolder();
                savePrepareLessonForm.savePrepareLessonUC1.tb_Tip.Visibility = isShowTip ? Visibility.Visible : Visibility.Collapsed;  //选择资源使用提示
                savePrepareLessonForm.savePrepareLessonUC1.tb_Tip.Text = isShowTip ? "在当前节点下找到多份重名文件，是否新增一份？" : string.Empty;
                savePrepareLessonForm.savePrepareLessonUC1.tb_Tip.Height = isShowTip ? 30 : 0;  //选择资源使用提
                savePrepareLessonForm.savePrepareLessonUC1.tb_Name.Text = currFileName;
                savePrepareLessonForm.TopLevel = true;
                // ShowDialog blocks this synchronous dispatcher call, and so SaveLecture, until
                // the dialog closes.
                savePrepareLessonForm.ShowDialog();
            });
        }

        /// <summary>
        /// Uploads the current file and records it against CurrLectureId. It reads the file at
        /// ActivePresentationFullName, so the document must already be on disk, as SaveLecture
        /// ensures.
        /// </summary>
        public void SavePrepareLesson()
        {
            try
            {
                ThreadCache.LogInfo.Info("开始保存备课");
                RunTimeInfo runTimeInfo = ThreadCache.CurrRunTime;
                if (runTimeInfo == null) { return; }


                ThreadCache.LogInfo.Info("获取当前句柄");
                WarningForm warningForm = runTimeInfo.MainUC.mainUC_Wpf.WarningForm;
                if (warningForm == null)
                {
                    warningForm = new WarningForm();
                }
                MainUCViewModel mainUCViewModel = runTimeInfo.MainUC.mainUC_Wpf.ViewModel;
                ThreadCache.LogInfo.Info("获取当前错误窗体");
                runTimeInfo.MainUC.mainUC_Wpf.QuestionLoadingForm?.Hide();
                runTimeInfo.MainUC.mainUC_Wpf.QuestionForm?.Close();
                string fileName = ThreadCache.ActivePresentationFullName;
                string path = fileName;
                FileInfo fileInfo = new FileInfo(path);
                long size = fileInfo.Length;
                string md5Val = HashHelper.MD5File(path);
                string sha1Val = HashHelper.SHA1File(path).ToLower();
                ThreadCache.LogInfo.Info("获取当前文件信息");
                // An archive with an empty hash always goes on to upload. A non-empty hash equal
                // to the MD5 ends here with the success message and no upload.
                if (runTimeInfo.CurrArchive != null && !string.IsNullOrEmpty(runTimeInfo.CurrArchive.Hash))
                {
                    //文件没有做任何修改
                    if (runTimeInfo.CurrArchive.Hash.Equals(md5Val))
                    {

                        ThreadCache.WarningMessage("保存成功", "提示", 3000, false, ThreadCache.CurrRunTime.MainUC.mainUC_Wpf);
                        return;
                    }
                }


                // The extension is taken without its dot, so ".pptx" gives "pptx".
                string ext = fileInfo.Extension.Substring(1);
                string dir;//返回文件路径
                string error;//上传文件失败返回的提示信息
                ThreadCache.LogInfo.Info("上传文件");
                if (!OssHelper.OssHelperInst.UploadFileToOSS(fileName, out dir, out error))
                { 
                    ThreadCache.WarningMessage("上传文件失败", ThreadCache.CurrRunTime.MainUC.mainUC_Wpf);
                    return;
                }
                ThreadCache.LogInfo.Info("上传文件成功");
                // The name sent is the file name up to its last dot, so "unit1.v2.pptx" gives
                // "unit1.v2".
                string name = fileInfo.Name.Substring(0, fileInfo.Name.LastIndexOf("."));
                // Ties the uploaded object's key (dir), its size cast to int, its MD5 and its
                // lower-case SHA-1 to resource CurrLectureId under the current subject's course.
                var param = new
                {
                    courseId = mainUCViewModel.CurrSubject.CourseId,
                    type = "LECTURE_PPT",
                    resources = new List<UpdatePrepareLessonDto>
                    {
                        new UpdatePrepareLessonDto
                        {
                            id = runTimeInfo.CurrLectureId,
                            uploadFile = new UploadFileDto()
                            {
                                extension = ext,
                                name = name,
                                relativePath = dir,
                                size = (int)size,
                                hash = md5Val,
                                hashSha1 = sha1Val
                            }
                        }
                    }
                };
                var res = HttpClientHelper.Post<bool>("/ibook/upload/update-lecture", param, RestSharp.DataFormat.Json, true, true);
                // Success needs both a successful call and a true body. On failure, the server
                // message is shown only when HandleMessage returns true for it.
                if (!res.Success || !res.Body)
                {
                    if (HttpClientHelper.HandleMessage(res.Success, res.Message))
                    {
                        ThreadCache.WarningMessage(res.Message, ThreadCache.CurrRunTime.MainUC.mainUC_Wpf);
                    }
                    return;
                }
                // Storing the new MD5 lets the next save of an unchanged file skip the upload.
                if (runTimeInfo.CurrArchive != null)
                {
                    runTimeInfo.CurrArchive.Hash = md5Val;
                }
                ThreadCache.WarningMessage("保存成功", "提示", 3000, false, ThreadCache.CurrRunTime.MainUC.mainUC_Wpf);
            }
            catch (Exception ex)
            {
                ThreadCache.LogInfo.Error("保存或修改备课资源", ex);
                throw;
            }
        }


        #region 备课资源保存后回调

        /// <summary>
        /// Runs the callback after SaveLecture returns, even when it returned early or only opened
        /// the dialog. An exception from SaveLecture skips the callback.
        /// </summary>
        public void SaveLecture(Action action)
        {
            SaveLecture();
            action?.Invoke();

        }
        #endregion
    }
}
