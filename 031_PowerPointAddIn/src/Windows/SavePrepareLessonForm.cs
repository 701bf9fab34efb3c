/*
 * Save-to-lesson dialog: a 480 by 420 borderless form hosting SavePrepareLessonUC, which is handed
 * the form and exposed through a public field.
 */
using System.Windows.Forms;
using PowerPointAddIn.Windows.UserControls;

namespace PowerPointAddIn.Windows
{
    /// <summary>
    /// 保存到备课：选择文件夹、填写标题
    /// </summary>
    public class SavePrepareLessonForm : Form
    {
        public SavePrepareLessonUC savePrepareLessonUC1;

        public SavePrepareLessonForm()
        {
            this.savePrepareLessonUC1 = new SavePrepareLessonUC(this);
            FormHost.Init(this, this.savePrepareLessonUC1, 480, 420);
        }
    }
}
