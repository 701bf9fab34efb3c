/*
 * A plain WinForms window that follows an UpdateViewModel download. Each property change of the
 * view model copies ProgValue into the progress bar. Once the form is shown, StartUpgrade runs
 * with a callback that closes the form on success, or logs the error and changes the label on
 * failure.
 */
using System.Drawing;
using System.Windows.Forms;
using PowerPointAddIn.ViewModel;

namespace PowerPointAddIn.Windows
{
    /// <summary>
    /// 更新：显示新版本安装包的下载进度，下载完成后安装
    /// </summary>
    public class UpdateForm : Form
    {
        private readonly Label label = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter, Text = "正在下载新版本……" };

        private readonly ProgressBar progressBar = new ProgressBar { Dock = DockStyle.Bottom };

        public UpdateForm(UpdateViewModel updateViewModel)
        {
            this.Text = "更新";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ClientSize = new Size(360, 120);
            this.Controls.Add(this.label);
            this.Controls.Add(this.progressBar);
            // Any property change triggers the copy, not only ProgValue. ProgressBar's default
            // range is 0 to 100, and a value outside the range throws.
            updateViewModel.PropertyChanged += (sender, e) => this.progressBar.Value = updateViewModel.ProgValue;
            // Starting in Shown rather than the constructor means the window is already visible
            // when the download begins.
            this.Shown += (sender, e) => updateViewModel.StartUpgrade(error =>
            {
                if (error == null)
                {
                    this.Close();
                    return;
                }
                ThreadCache.LogInfo.Error("下载新版本失败", error);
                this.label.Text = "下载新版本失败";
            });
        }
    }
}
