/*
 * Normal is 0, the default value of an unset FileOwnerType.
 */
namespace Lecture.Update.Enums
{
    /// <summary>
    /// 更新文件的归属（owner）：程序根目录或本地化资源根目录。
    /// </summary>
    public enum FileOwnerType
    {
        Normal,
        Localization
    }
}
