/*
 * Holds state for a marker view of the current course: whether the detail panel is open, and the
 * course id and name. Four messenger tokens drive it. "ChangeMarkerDetailState" sets the panel
 * state, "MarkerWindow_ChangeMarkerDetail" toggles it, and "RefreshData" reloads the name and id
 * from CurriculumApi.Inst. "JumpCurriculumAction" does the same as JumpCurriculumCommand: it makes
 * sure the teaching client runs, then sends it the course id and a start command through
 * IPCHelper.
 */
using AlneTro.Core;
using AlneTro.Core.Helpers;

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;

using System.Windows;

namespace AlneTro.ViewModel
{
    public class MarkerViewModel : ViewModelBase
    {
        public MarkerViewModel()
        {
            Messenger.Default.Register<bool>(this, "ChangeMarkerDetailState", ChangeMarkerDetailState);
            Messenger.Default.Register<string>(this, "MarkerWindow_ChangeMarkerDetail", ChangeMarkerDetailAction);
            Messenger.Default.Register<bool>(this, "RefreshData", RefreshData);

            Messenger.Default.Register<bool>(this, "JumpCurriculumAction", JumpCurriculumAction);
        }

        #region 字段
        private bool openDetail;
        private int curriculumId;
        private string curriculumName;
        private RelayCommand jumpCurriculumCommand;
        #endregion

        #region 属性
        public bool OpenDetail
        {
            get => openDetail;

            set
            {
                openDetail = value;
                RaisePropertyChanged(() => OpenDetail);
            }
        }

        public int CurriculumId
        {
            get => curriculumId;

            set
            {
                curriculumId = value;
                RaisePropertyChanged(() => CurriculumId);
            }
        }

        public string CurriculumName
        {
            get => curriculumName;

            set
            {
                curriculumName = value;
                RaisePropertyChanged(() => CurriculumName);
            }
        }

        /// <summary>
        /// Computed from the name field on each read; it becomes true once RefreshData has stored a
        /// non-null name.
        /// </summary>
        public bool IsShowMarker => curriculumName != null;

        public RelayCommand JumpCurriculumCommand
        {
            get
            {
                // Created once on first read and cached; the setter can replace the cached
                // command.
                if (jumpCurriculumCommand == null)
                {
                    jumpCurriculumCommand = new RelayCommand(JumpCurriculumAction);
                }

                return jumpCurriculumCommand;
            }

            set => jumpCurriculumCommand = value;
        }
        #endregion
        #region 方法

        private void JumpCurriculumAction()
        {
            // The teaching client is started without UI only when it is not already running. In
            // both cases it then receives the course id and the start message.
            if (!IPCHelper.TeachingIsRuning()) //讲课是关闭状态
            {
                IPCHelper.StartNoUITeachingClientWithToken();
            }
            // The id is read from CurriculumApi at call time, not from the CurriculumId property,
            // so it does not depend on RefreshData having run.
            IPCHelper.MessageTeachingCurriculumIdAndShowUI(CurriculumApi.Inst.GetCourseId().ToString());
            IPCHelper.MessageTeachingClientStartTeaching();
        }

        /// <summary>
        /// Adapter for the bool messenger handler; the payload is ignored.
        /// </summary>
        private void JumpCurriculumAction(bool obj)
        {
            JumpCurriculumAction();
        }

        /// <summary>
        /// The string payload is ignored; each message flips the panel, e.g. closed to open.
        /// </summary>
        private void ChangeMarkerDetailAction(string obj)
        {
            ChangeMarkerDetailState(!OpenDetail);
        }

        private void ChangeMarkerDetailState(bool state)
        {
            OpenDetail = state;
        }

        private void RefreshData(bool obj)
        {
            CurriculumName = CurriculumApi.Inst.GetCourseName();
            CurriculumId = CurriculumApi.Inst.GetCourseId();
        }
        #endregion
    }
}
