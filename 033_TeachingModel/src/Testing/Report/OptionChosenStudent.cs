/*
 * Pairs an option name with the simple records of the students who chose that option.
 */
using System.Collections.Generic;

namespace Teaching.Model.Testing.Report
{
    public class OptionChosenStudent
    {
        //老师对正常选项点击后对应的展示列表，所以不会返回空，老师选择的选项
        public string OptionName { get; set; }

        public List<StudentSimpleDto> Students { get; set; }
    }
}
