/*
 * Pairs one option name with the students who chose it, each reduced to id and name.
 */
using System.Collections.Generic;

namespace JalleRen.Model.Testing.Report
{
    public class OptionChosenStudent
    {
        /// <summary>
        /// 选项名
        /// </summary>
        public string OptionName { get; set; }

        /// <summary>
        /// 选择这一选项的学生
        /// </summary>
        public List<StudentSimpleDto> Students { get; set; }
    }
}
