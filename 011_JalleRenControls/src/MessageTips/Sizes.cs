/*
 * Shared TipSize presets, each built once from two numbers.
 */
namespace JalleRen.Controls.MessageTips
{
    public sealed class Sizes
    {
        public static TipSize Small { get; } = new TipSize(160, 40);

        public static TipSize Medium { get; } = new TipSize(150, 50);
    }
}
