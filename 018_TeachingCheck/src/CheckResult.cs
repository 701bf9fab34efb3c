/*
 * Pairs one check item with its Check outcome; ToString reads the item's current Name, Level and
 * Message.
 */
namespace Teaching.Check
{
    public class CheckResult
    {
        public ICheckable CheckItem { get; set; }

        public bool IsSuccess { get; set; }

        public override string ToString()
        {
            return $"[{CheckItem.Name}]，等级：{CheckItem.Level}，结果：{IsSuccess}，{CheckItem.Message}";
        }
    }
}
