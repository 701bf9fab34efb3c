/*
 * Drives the dialog that links a curriculum to a teaching class and then starts teaching. A bool
 * message tagged RefreshSchoolClass loads the class list, preselects the first class and builds
 * the catalog path label from the cached input. Picking a grade fills the subject list from the
 * selected class. The OK command closes the dialog and hands CreateCurriculum to ExceptionManager
 * together with OK and cancel callbacks. CreateCurriculum finds or creates a curriculum on the
 * server, then starts the teaching client over IPC with either the curriculum id or a document
 * preview.
 */
using System.Linq;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System.Windows;
using GalaSoft.MvvmLight.Messaging;
using AlneTro.Core.Helpers;
using AlneTro.Core;
using AlneTro.Model.CreateCurricum;
using AlneTro.View;
using AlneTro.Managers;

namespace AlneTro.ViewModel.CreateCurriculumViewModels
{
    public class CreateCurriculumViewModel : TeachingViewModel
    {
        private string catalogPathName;
        public string CatalogPathName
        {
            get { return this.catalogPathName; }
            set
            {
                this.catalogPathName = value;
                this.RaisePropertyChanged(() => this.CatalogPathName);
            }
        }

        private RelayCommand selectedGradeCommand;
        /// <summary>
        /// Gets the SelectedGradeCommand.
        /// </summary>
        public RelayCommand SelectedGradeCommand
        {
            get
            {
                return this.selectedGradeCommand
                    ?? (this.selectedGradeCommand = new RelayCommand(
                                          () =>
                                          {
                                              // Runs when a grade is picked; with no class
                                              // selected the subject list keeps its previous value
                                              // rather than being cleared.
                                              if (this.SelectedClass == null)
                                              {
                                                  return;
                                              }
                                              this.TeachingSubjects = this.SelectedClass.Subjects;
                                          }));
            }
            set
            {
                this.selectedGradeCommand = value;
            }
        }

        public CreateCurriculumViewModel()
        {
            // InitData is reached only through this message and only when its payload is true, so
            // the view model holds no classes or path label until a successful refresh is
            // announced.
            Messenger.Default.Register<bool>(this,
                "RefreshSchoolClass", RefreshSchoolClass);
        }
        private RelayCommand btnOkCommand;
        /// <summary>
        /// Gets the BtnOkCommand.
        /// </summary>
        public RelayCommand BtnOkCommand
        {
            get
            {
                return this.btnOkCommand ?? (this.btnOkCommand = new RelayCommand(BtnOkAction));

            }
            set
            {
                this.btnOkCommand = value;
            }
        }

        private void BtnOkAction()
        {
            // The close message goes out before the class check, so the dialog closes even when no
            // usable class is selected and nothing further happens.
            Messenger.Default.Send("close", "CloseCurriculum");
            if (this.SelectedClass == null || this.SelectedClass.ClassId <= 0)
            {
                return;
            }
            var manager = ExceptionManager.Inst;
            // ExceptionManager is given a confirm prompt with retry and cancel labels,
            // CreateCurriculum as the work to run, BtnOkAction as the OK callback so confirming
            // re-enters this method, and BtnCancelAction for cancel.
            manager.SetConfirmInfo(HandleExceptionType.Confirm, "提示", "重试", "取消", "请点击重试或退出登录");
            manager.VoidMethod += this.CreateCurriculum;
            manager.OkMethod += BtnOkAction;
            manager.CancelMethod += BtnCancelAction;
            manager.ExecuteVoidMethod();
        }

        private void BtnCancelAction()
        {
            CurriculumApi.Inst.RemoveTeachingCourse();
        }

        /// <summary>
        /// 根据登陆校验刷新班级，没成功则什么也不做
        /// </summary>
        /// <param name="bol">布尔值，为真时刷新UI</param>
        private void RefreshSchoolClass(bool bol)
        {
            if (bol)
            {
                this.InitData();
            }
        }

        private void InitData()
        {
            var createCurricumInput = ModelDataCache.Inst.CreateCurricumInput;
            TeachingGrades = Account.Inst.CurrTeachingClasses;
            // Starting from a new TeachingClass keeps SelectedClass non-null when the class list
            // is null or empty; otherwise the first class is preselected.
            var tempClass = new Model.Account.TeachingClass();
            if (TeachingGrades != null
                && TeachingGrades.Any())
            {
                tempClass = TeachingGrades[0];
            }
            this.SelectedClass = tempClass;
            // No separator is inserted before CatalogNamePath, so any separator must come from
            // that value; for example "V", "S", "T" and "/U1" give "V/S/T/U1".
            this.CatalogPathName = $"{createCurricumInput.TextbookversionName}" +
                                   $"/{createCurricumInput.SubjectName}" +
                                   $"/{createCurricumInput.TextbookName}{createCurricumInput.CatalogNamePath}";
        }

        private void CreateCurriculum()
        {
            var window = ApplicationHelper.GetCurrMainWindow();

            // GetResult blocks the calling thread until the lookup finishes; a result of zero or
            // less means no curriculum exists yet, so one is created from the cached input and the
            // selected class.
            int curriculumId = CurriculumApi.Inst.GetCourseAsync().ConfigureAwait(false).GetAwaiter().GetResult();
            if (curriculumId <= 0)
            {
                // 请求接口创建课纲
                CreateCurricumInputModel input = ModelDataCache.Inst.CreateCurricumInput;
                var ccurriculumId = CurriculumApi.Inst.CreateCurriculumAsync(new JalleRen.Model.Curriculum.CurriculumDto(
                    SelectedClass.ClassId,
                    input.SubjectId,
                    input.TextbookVersionId,
                    input.TextbookId,
                    input.CatalogId,
                    input.CatalogPath,
                    input.CatalogName)).ConfigureAwait(false).GetAwaiter().GetResult();
                // Only a positive id from creation replaces curriculumId and shows the marker
                // toolbar, which is marshalled onto the window's dispatcher; if creation also
                // returns zero or less, that non-positive id is still sent on below.
                if (ccurriculumId > 0)
                {
                    curriculumId = ccurriculumId;
                    //显示批注工具条
                    window?.Dispatcher.Invoke(() => { MarkerWindow.Inst.InitAndShow(window); });
                }
            }
            // 打开客户端教学流程工具条
            IPCHelper.TeachingRun();
            // 打开预览文件
            var cache = ModelDataCache.Inst.CreateCurricumInput;
            // A ResourcesId of zero or less means no resource document is attached, so the
            // teaching client gets the curriculum id and a start message; otherwise it starts
            // teaching and previews the cached input converted to a document.
            if (cache?.ResourcesId <= 0)
            {
                IPCHelper.MessageTeachingCurriculumIdAndShowUI(curriculumId.ToString());
                IPCHelper.MessageTeachingClientStartTeaching();
            }
            else
            {
                IPCHelper.StartTeachingAndPreviewDocument(cache.Convert2Document());
            }
        }
    }

}
