/*
 * A borderless tip form of a caller-chosen size. The hosted SaveTipsUC's move event starts a
 * native drag of this form through ThreadCache.MoveWindow, and its close event closes the form.
 */
using System.Windows.Forms;
using PowerPointAddIn.Windows.UserControls;

namespace PowerPointAddIn.Windows
{
    /// <summary>
    /// 保存成功后的提示
    /// </summary>
    public class SaveTtipsForm : Form
    {
        public SaveTtipsForm(int width, int height)
        {
            var saveTipsUC = new SaveTipsUC();
            saveTipsUC.MoveFormEvent += () => ThreadCache.MoveWindow(this.Handle);
            saveTipsUC.CloseFormEvent += this.Close;
            FormHost.Init(this, saveTipsUC, width, height);
        }
    }
}
