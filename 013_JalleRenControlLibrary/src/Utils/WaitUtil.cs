/*
 * Blocks the calling thread, polling a function every 500 ms. It stops when the function yields a
 * non-empty collection, a non-null object or true, or when the retry budget runs out. No overload
 * reports which of these happened, so callers must check the state again afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace JalleRenControlLibrary.Utils
{
    public class WaitUtil
    {
        public static void Wait(Func<ICollection> func, int seconds = 20)
        {
            int millisecondsTimeout = 500;
            // With the default 20 seconds, num = 20*1000/500 = 40 retries. Zero or negative
            // seconds gives no retries, only the first call.
            int num = seconds * 1000 / millisecondsTimeout;
            int count = 0;
            ICollection obj = func();
            // count++ < num is tested only after the condition fails. So func runs at most num + 1
            // times: 41 calls and about 20 s of sleeping by default.
            while (IsNullOrEmpty(obj) && count++ < num)
            {
                System.Threading.Thread.Sleep(millisecondsTimeout);
                obj = func();
            }
        }

        public static void Wait(Func<object> func, int seconds = 20)
        {
            int millisecondsTimeout = 500;
            int num = seconds * 1000 / millisecondsTimeout;
            int count = 0;
            var obj = func();
            while (obj == null && count++ < num)
            {
                System.Threading.Thread.Sleep(millisecondsTimeout);
                obj = func();
            }
        }

        public static void Wait(Func<bool> func, int seconds = 20)
        {
            int millisecondsTimeout = 500;
            int num = seconds * 1000 / millisecondsTimeout;
            int count = 0;
            var obj = func();
            while (!obj && count++ < num)
            {
                System.Threading.Thread.Sleep(millisecondsTimeout);
                obj = func();
            }
        }

        /// <summary>
        /// Null and Count == 0 both count as not ready yet.
        /// </summary>
        private static bool IsNullOrEmpty(ICollection obj)
        {
            if (obj == null)
                return true;
            if (obj.Count == 0)
                return true;
            return false;
        }
    }
}
