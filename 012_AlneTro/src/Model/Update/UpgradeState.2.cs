namespace AlneTro.Model.Update
{
    /// <summary>
    /// 升级状态
    /// </summary>
    public enum UpgradeState
    {
        //升级前
        BeforeUpgrade,
        //升级中
        LoadingUpgrade,
        //升级完成
        CompletedUpgrade,
        //取消升级
        CancelUpgrade

    }
}
