/*
 * Check item that tests the configured document directory by creating a Test subfolder under it
 * and writing Test.txt into that folder. On success, Check returns true with a message that the
 * folder is usable. On any exception, it returns false, sets a message that points the user to
 * settings, and logs the error.
 */
using JalleRen.Check;
using JalleRen.Check.Attributes;
using AlneTro.Core;
using System.IO;
using System;

namespace AlneTro.CheckItems
{
    /// <summary>
    /// 文档保存路径项检测
    /// </summary>
    [AlneTroCheckItemAttribute]
    class CheckWorkDirectory : ICheckable
    {
        public string Message { get; private set; }
        public Level Level { get; private set; } = Level.Error;
        public string Name { get; private set; } = "文件目录";

        public bool Check()
        {
            var ret = true;
            Message = "文件目录可用";
            /// 检查文件目录可用性
            var docPath = AppParameters.GetDocDirectory();
                try
                {
                    var dir = Directory.CreateDirectory(docPath + "\\Test");
                    File.WriteAllText(dir.FullName + "\\Test.txt", "检查文件目录是否可用");
                }
                catch (Exception ex)
                {
                    ret = false;
                Message = "文件目录不可用，请在设置中更改";
                    App.Log.Error(ex.Message, ex);
                }            
            return ret;
        }
    }
}
