/*
 * Handles clicks on the ribbon buttons, reading and clearing the login and panel state held in
 * ThreadCache. When no user is set, the login toggle runs an update check and opens the login
 * dialog; otherwise it calls ProgramExit, which asks for confirmation and on ENSURE calls SignOut
 * to reset the ribbon and drop the user, subject, token and runtime. The save button and the three
 * panel buttons also call ProgramExit when no user is set, so clicking them while logged out shows
 * the sign-out prompt instead of acting. The panel buttons switch the task pane's tab through
 * ChangeType.
 */
namespace PowerPointAddIn
{
    using System.Windows.Forms;
    using Core.Helper;
    using Microsoft.Office.Tools.Ribbon;
    using PowerPointAddIn.Model.Enum;
    using PowerPointAddIn.Windows;
    using System.Windows;

    public partial class Ribbon1
    {
        private void ToggleButton1_Click(object sender, RibbonControlEventArgs e)
        {

            // A non-null user means the toggle is in its logged-in state, so a click offers
            // sign-out rather than login.
            if (ThreadCache.CurrUser != null)
            {
                ProgramExit();
            }
            else
            {
                // 检查升级
                UpdateUtil.CheckUpdate();

                LoginForm loginForm = new LoginForm();
                // ShowDialog blocks this click handler until the login window closes.
                loginForm.ShowDialog();
            }
            
        }

        private void ProgramExit()
        {
            ThreadCache.LogInfo.Info("程序退出");
            // Reuses the main panel's warning window when the runtime chain exists, otherwise
            // builds a new one.
            WarningForm warningForm = ThreadCache.CurrRunTime?.MainUC?.mainUC_Wpf?.WarningForm ?? new WarningForm();
            var runtime = ThreadCache.CurrRunTime;

            // An open question window is closed and its loading window hidden before the prompt
            // appears.
            if (runtime?.MainUC != null && runtime?.MainUC?.mainUC_Wpf != null && runtime?.MainUC?.mainUC_Wpf?.QuestionForm != null)
            {
                runtime.MainUC.mainUC_Wpf.QuestionLoadingForm.Hide();
                runtime.MainUC.mainUC_Wpf.QuestionForm.Close();
            }

            // The dialog is filled in and shown on the warning control's dispatcher thread, and
            // its result is read there after ShowDialog returns.
            warningForm.warningUC.Dispatcher.Invoke(() =>
            {

                string content = "确定要退出登录吗？";
                string title = "提示";
                warningForm.IsConfirm = true;
                warningForm.Content = content;
                warningForm.Title = title;
                warningForm.IsShowIcon = false;
                warningForm.warningUC.tbContent.Text = content;
                warningForm.warningUC.tbTitle.Text = title;

                // Only the confirm button row is shown; the icon and the single warning button are
                // collapsed.
                warningForm.warningUC.warningImg.Visibility = Visibility.Collapsed;
                warningForm.warningUC.confirmButton.Visibility = Visibility.Visible;
                warningForm.warningUC.warningButton.Visibility = Visibility.Collapsed;

                warningForm.ShowDialog();
                ConfirmWindowRetCode retCode = warningForm.RetCode;
                // Only ENSURE signs out; CANCEL and CLOSE leave the session as it was.
                switch (retCode)
                {
                    case ConfirmWindowRetCode.ENSURE://确定,退出

                        SignOut();

                        break;
                    case ConfirmWindowRetCode.CANCEL: //取消
                        break;
                    case ConfirmWindowRetCode.CLOSE: //关闭
                        break;
                }
            });
        }

        private void SignOut()
        {
            loginToggleButton.Label = "登录";
            loginToggleButton.Image = PowerPointAddIn.Properties.Resources.notlogin;
            // The save and panel buttons are hidden again, matching the logged-out ribbon layout.
            saveButton.Visible = false;
            ThreadCache.Ribbon1.button1.Visible = false;
            ThreadCache.Ribbon1.button2.Visible = false;
            ThreadCache.Ribbon1.button4.Visible = false;
            ThreadCache.CurrUser = null;
            ThreadCache.CurrSubject = null;
            ThreadCache.CurrToken = null;
            // The runtime is marked uninitialised with lecture id 0 before DelRunTime is called.
            if (ThreadCache.CurrRunTime != null)
            {
                ThreadCache.CurrRunTime.IsInitMain = false;
                ThreadCache.CurrRunTime.CurrLectureId = 0;
            }
            ThreadCache.DelRunTime();
        }

        private void SaveButton_Click(object sender, RibbonControlEventArgs e)
        {

            if (ThreadCache.CurrUser == null) { ProgramExit(); return; }

            PreservationHelper.PreservationHelperInst.SaveLecture();
        }

        private void button1_Click(object sender, RibbonControlEventArgs e)
        {
            ChangeType(0);
        }

        private void button2_Click(object sender, RibbonControlEventArgs e)
        {
            ChangeType(1);
        }

        private void button4_Click(object sender, RibbonControlEventArgs e)
        {
            // The flag stops a second question bank window from opening while it is set.
            if (ThreadCache.IsShowQuestionFrom == true) return;

            // Tab index 3 is passed here; button1 and button2 pass 0 and 1.
            ChangeType(3);
            ThreadCache.IsShowQuestionFrom = true;
            ThreadCache.CurrRunTime.MainUC.mainUC_Wpf.ViewModel.ShowQuestionBankForm();
        }
        private void ChangeType(int type)
        {

            if (ThreadCache.CurrUser == null) { ProgramExit(); return; }

            ThreadCache.LogInfo.Info($"切换类型{type}");
            var runtime = ThreadCache.CurrRunTime;

            // Without a runtime and main control nothing is changed, so the click only writes the
            // log line.
            if (runtime != null && runtime.MainUC != null)
            {
                runtime.MainUC.mainUC_Wpf.QuestionLoadingForm.Hide();
                runtime.MainUC.mainUC_Wpf.QuestionForm?.Close();
                runtime.MainUC.mainUC_Wpf.ViewModel.ChangeMIVEVOChapterVisibility = Visibility.Collapsed;
                runtime.MainUC.mainUC_Wpf.ViewModel.PPTPreviewPanelVisibility = Visibility.Collapsed;
                runtime.MainUC.mainUC_Wpf.ViewModel.ShowPureLoadingVisibility = Visibility.Collapsed;
                runtime.TaskPane.Visible = true;
                // The tab only switches once a subject with a positive id is selected; otherwise
                // the pane is shown on its current tab.
                if (runtime.MainUC.mainUC_Wpf.ViewModel.CurrSubject.Id > 0)
                {
                    runtime.MainUC.mainUC_Wpf.ViewModel.SelectedIndex = type;
                }
            }

        }
    }
}
