/*
 * Four upgrade stages: before, loading, completed and cancelled.
 */
namespace AlneTro.Model.Update
{
    public enum UpgradeState
    {
        BeforeUpgrade, 
        LoadingUpgrade, 
        CompletedUpgrade,
        CancelUpgrade
    }
}
