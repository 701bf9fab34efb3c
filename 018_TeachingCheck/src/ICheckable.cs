/*
 * Contract for check items: a name, a severity level, a message, and Check returning pass or fail.
 */
namespace Teaching.Check
{
    public enum Level
    {
        Normal,
        Error,
        Fatal
    }

    public interface ICheckable
    {
        string Name { get; }

        string Message { get; }

        Level Level { get; }

        bool Check();
    }
}
