using JalleRen.Model.Curriculum;

using AlneTro.Core;
using AlneTro.Core.Helpers;
using AlneTro.Managers;
using AlneTro.Model.CreateCurricum;
using AlneTro.View;

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;

using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace AlneTro.ViewModel.CreateCurriculumViewModels
{
    public class CreateCurriculumViewModel : TeachingViewModel
    {
        public CreateCurriculumViewModel()
        {
            Messenger.Default.Register<bool>(this, "RefreshSchoolClass", RefreshSchoolClass);
        }

        #region 字段
        private string catalogPathName;
        #endregion

        #region 属性
        public string CatalogPathName
        {
            get => catalogPathName;

            set
            {
                catalogPathName = value;
                RaisePropertyChanged(() => CatalogPathName);
            }
        }
        #endregion

        #region 命令

        private RelayCommand selectedGradeCommand;
        public RelayCommand SelectedGradeCommand
        {
            get
            {
                if (selectedGradeCommand == null)
                {
                    selectedGradeCommand = new RelayCommand(SelectedGradeAction);
                }

                return selectedGradeCommand;
            }
            set => selectedGradeCommand = value;
        }
        private RelayCommand btnOkCommand;
        public RelayCommand BtnOkCommand
        {
            get
            {
                if (btnOkCommand == null)
                {
                    btnOkCommand = new RelayCommand(BtnOkAction);
                }

                return btnOkCommand;
            }
            set => btnOkCommand = value;
        }

        #endregion

        #region 方法

        private void SelectedGradeAction()
        {
            if (SelectedClass == null)
            {
                return;
            }

            TeachingSubjects = SelectedClass.Subjects;
        }

        private void BtnOkAction()
        {
            Messenger.Default.Send("close", "CloseCurriculum");

            if (SelectedClass?.ClassId <= 0)
            {
                return;
            }

            ExceptionManager manager = ExceptionManager.Inst;
            manager.SetConfirmInfo(HandleExceptionType.Confirm, "提示", "重试", "取消", "请点击重试或退出登录");
            manager.VoidMethod += CreateCurriculum;
            manager.OkMethod += BtnOkAction;
            manager.CancelMethod += BtnCancelAction;
            manager.ExecuteVoidMethod();
        }


        private void BtnCancelAction()
        {
            CurriculumApi.Inst.RemoveTeachingCourse();
        }
        #endregion

        private void RefreshSchoolClass(bool bol)
        {
            if (bol)
            {
                InitData();
            }
        }

        private void InitData()
        {
            CreateCurricumInputModel createCurricumInput = ModelDataCache.Inst.CreateCurricumInput;

            TeachingGrades = Account.Inst.CurrTeachingClasses;

            if (TeachingGrades != null && TeachingGrades.Any())
            {
                SelectedClass = TeachingGrades[0];
            }
            else
            {
                SelectedClass = new Model.Account.TeachingClass();
            }

            CatalogPathName = createCurricumInput.TextbookversionName + "/" + createCurricumInput.SubjectName + "/" + createCurricumInput.TextbookName + createCurricumInput.CatalogNamePath;

        }

        private void CreateCurriculum()
        {
            var window = ApplicationHelper.GetCurrMainWindow();

            var curriculumId = CurriculumApi.Inst.GetCourseAsync().ConfigureAwait(false).GetAwaiter().GetResult();
            if (curriculumId <= 0)
            {
                CreateCurricumInputModel createCurricumInput = ModelDataCache.Inst.CreateCurricumInput;

                var curriculumDto = new CurriculumDto(SelectedClass.ClassId, createCurricumInput.SubjectId, createCurricumInput.TextbookVersionId, createCurricumInput.TextbookId, createCurricumInput.CatalogId, createCurricumInput.CatalogPath, createCurricumInput.CatalogName);

                var newCurriculumId = CurriculumApi.Inst.CreateCurriculumAsync(curriculumDto).ConfigureAwait(false).GetAwaiter().GetResult();

                if (newCurriculumId > 0)
                {
                    curriculumId = newCurriculumId;
                    window?.Dispatcher.Invoke(() =>
                    {
                        MarkerWindow.Inst.InitAndShow(window);
                    });
                }

            }



            IPCHelper.TeachingRun();

            CreateCurricumInputModel newCreateCurricumInput = ModelDataCache.Inst.CreateCurricumInput;
            if (newCreateCurricumInput?.ResourcesId <= 0)
            {
                IPCHelper.MessageTeachingCurriculumIdAndShowUI(curriculumId.ToString());
                IPCHelper.MessageTeachingClientStartTeaching();
            }
            else
            {
                IPCHelper.StartTeachingAndPreviewDocument(newCreateCurricumInput.Convert2Document());
            }


        }


    }
}
