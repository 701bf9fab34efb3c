namespace PowerPointAddIn.Model.Enum
{
    /// <summary>
    /// 任务窗格的页签，值为页签序号
    /// </summary>
    public enum SelectedTabFolderEnum
    {
        MY_BK = 0, // 我的备课
        BY_TEACHING_PROGRESS_SYNC_BK = 1, // 资源库
        BY_TEACHING_PROGRESS_QUESTION_BANK = 3 // 试题库
    }
}
