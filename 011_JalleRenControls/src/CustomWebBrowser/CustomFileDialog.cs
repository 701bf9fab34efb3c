using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CefSharp;

namespace JalleRen.Controls.CustomWebBrowser
{
    /// <summary>
    /// 自定义WebBrowser文件对话框
    /// </summary>
    public class CustomFileDialog : IDialogHandler
    {
        /// <summary>
        /// 文件指定对话框处理
        /// </summary>
        /// <param name="chromiumWebBrowser"></param>
        /// <param name="browser"></param>
        /// <param name="mode"></param>
        /// <param name="flags"></param>
        /// <param name="title"></param>
        /// <param name="defaultFilePath"></param>
        /// <param name="acceptFilters"></param>
        /// <param name="selectedAcceptFilter"></param>
        /// <param name="callback"></param>
        /// <returns></returns>
        public bool OnFileDialog(IWebBrowser chromiumWebBrowser, IBrowser browser, CefFileDialogMode mode, CefFileDialogFlags flags, string title, string defaultFilePath, List<string> acceptFilters, int selectedAcceptFilter, IFileDialogCallback callback)
        {
            //Make sure the mode is Open or OpenMultiple.
            if (mode != CefFileDialogMode.Open && mode != CefFileDialogMode.OpenMultiple)
            {
                //Return false to indicate we did not set the files to use and the default dialog prompt will be shown.
                //A file upload field will always have a mode that is one of Open, OpenMultiple, OpenFolder or Save.
                return false;
            }

            // Each extension gets a "*" prefix; a described group contributes the extensions after its
            // "|", and a MIME type allows all files. For example, [".png", ".jpg"] becomes the
            // WinForms filter "所有支持的类型|*.png;*.jpg". There is one combined entry, so the dialog
            // offers no per-type choice, and selectedAcceptFilter is not used. Continue is always
            // called with index 0. The dialog is modal and blocks the calling thread until the
            // user picks files or cancels.
            var acceptFilterList = new List<string>();
            foreach (var filter in acceptFilters)
            {
                var extensions = filter.Contains("|") ? filter.Substring(filter.IndexOf('|') + 1).Split(';') : new[] { filter };
                foreach (var extension in extensions)
                {
                    acceptFilterList.Add(extension.Contains("/") ? "*.*" : "*" + extension);
                }
            }

            //Create a new file dialog,
            //OpenFileDialog can be substituted for any other WinForms dialog.
            //https://msdn.microsoft.com/en-us/library/system.windows.forms.openfiledialog(v=vs.110).aspx
            //Set the Filter.
            OpenFileDialog fileDialog = new OpenFileDialog()
            {
                Filter = "所有支持的类型|" + string.Join(";", acceptFilterList),
                RestoreDirectory = true,
                Multiselect = mode == CefFileDialogMode.OpenMultiple
            };
            //If the result from the dialog is OK then continue.
            if (fileDialog.ShowDialog() == DialogResult.OK)
            {
                //Call continue and pass in 0 as the first param and a list of the selected files
                //as the second parameter.
                callback.Continue(0, new List<string>(fileDialog.FileNames));
            }
            else
            {
                //We didn't get a selection so call Cancel on the callback.
                callback.Cancel();
            }
            //Return true to indicate we have handled the dialog.
            //This function is expected to always handle the dialog, if not then results are unexpected.
            return true;
        }
    }
}
