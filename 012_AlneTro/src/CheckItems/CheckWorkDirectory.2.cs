using System;
using System.IO;
using JalleRen.Check;
using JalleRen.Check.Attributes;
using AlneTro.Core;

namespace AlneTro.CheckItems
{
    [AlneTroCheckItem]
    class CheckWorkDirectory : ICheckable
    {
        public string Message { get; private set; }

        /// <summary>
        /// Usability means being able to create a Test folder and write a file into the document
        /// directory. The probe file is left in place, and any exception fails the check.
        /// </summary>
        public bool Check()
        {
            bool result = true;
            Message = @"文件目录可用";
            string rootDir = AppParameters.GetDocDirectory();
            try
            {
                string message = "检查文件目录是否可用";
                DirectoryInfo info = Directory.CreateDirectory($"{rootDir}\\Test");
                File.WriteAllText($"{info.FullName}\\Test.txt", message);
            }
            catch (Exception e)
            {
                result = false;
                Message = @"文件目录不可用，请在设置中更改";
                App.Log.Error(e.Message, e);
            }
            return result;
        }

        /// <summary>
        /// Level and Name are fixed at construction.
        /// </summary>
        public Level Level { get; private set; } = Level.World;
        public string Name { get; private set; } = @"文件目录";
    }
}
