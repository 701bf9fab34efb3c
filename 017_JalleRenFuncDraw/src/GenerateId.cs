/*
 * Hands out ids as decimal strings from one static counter, starting at "1" and restarting at "0"
 * once ulong.MaxValue is reached.
 */
namespace JalleRen.FuncDraw
{
    public static class GenerateId
    {
        private static ulong _id = 0;

        public static string Generate()
        {
            _id++;
            if (_id == ulong.MaxValue)
            {
                _id = 0;
            }

            return _id.ToString();
        }
    }
}
