/*
 * Creates, checks and releases named system mutexes that mark a client as running. Each
 * caller-supplied name is replaced by its MD5 hash in uppercase hex before use, so all three
 * methods must hash the same input to reach the same kernel object. Mutexes this process owns are
 * kept in a static dictionary keyed by that hash, which keeps them alive and lets ReleaseMutex
 * find them later.
 */
using System;
using System.Collections.Concurrent;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace JalleRen.IPC
{
    public enum MutexName
    {
        /// <summary>
        /// 授课客户端
        /// </summary>
        MIVEVO_JalleRenServer,
        /// <summary>
        /// 备授课客户端
        /// </summary>
        MIVEVO_AlneTro,
        /// <summary>
        /// 修复灾备服务
        /// </summary>
        MIVEVO_JalleRen_RepairTool,
    }

    public class MutexUtil
    {
        enum HashAlgorithms { MD5, SHA1 }

        private static ConcurrentDictionary<string, Mutex> mutexes = new ConcurrentDictionary<string, Mutex>();

        public static bool CreateMutex(string mutexName)
        {
            // Returns false for blank names and for a name this process has already created,
            // before touching the operating system.
            if (string.IsNullOrWhiteSpace(mutexName) || mutexes.ContainsKey(MD5String(mutexName)))
            {
                return false;
            }

            mutexName = MD5String(mutexName);

            // initiallyOwned is true, but ownership is granted only if createdNew is true. The
            // mutex is stored only when it is owned.
            Mutex mutex = new Mutex(true, mutexName, out bool createdNew);

            if (createdNew)
            {
                mutexes.TryAdd(mutexName, mutex);
            }
            else
            {
                mutex.Dispose();
            }

            return createdNew;
        }

        public static bool IsMutexExist(string mutexName)
        {
            if (string.IsNullOrEmpty(mutexName))
            {
                return false;
            }

            mutexName = MD5String(mutexName);

            // True when any process, this one included, has a mutex with the hashed name;
            // ownership is not checked.
            return Mutex.TryOpenExisting(mutexName, out Mutex pre);
        }

        public static void ReleaseMutex(string mutexName)
        {
            mutexName = MD5String(mutexName);

            if (mutexes.ContainsKey(mutexName))
            {
                using (Mutex mutex = mutexes[mutexName])
                {
                    if (mutex == null)
                    {
                        return;
                    }

                    // Mutex.ReleaseMutex throws if the calling thread does not own the mutex, so
                    // this must run on the thread that called CreateMutex; the using block then
                    // disposes it.
                    mutex.ReleaseMutex();
                }
            }
        }

        private static string MD5String(string str)
        {
            return ByteArrayToHexString(HashData(Encoding.UTF8.GetBytes(str), HashAlgorithms.MD5));
        }

        private static byte[] HashData(byte[] buffer, HashAlgorithms algName)
        {
            return CreateHashAlgorithm(algName).ComputeHash(buffer);
        }

        private static string ByteArrayToHexString(byte[] buf)
        {
            // BitConverter gives pairs like "0A-FF". Removing the dashes yields 32 uppercase hex
            // characters for the 16-byte MD5 hash.
            return BitConverter.ToString(buf).Replace("-", "");
        }

        private static HashAlgorithm CreateHashAlgorithm(HashAlgorithms algName)
        {
            switch (algName)
            {
                case HashAlgorithms.MD5:
                    return MD5.Create();
                case HashAlgorithms.SHA1:
                    return SHA1.Create();
                default:
                    throw new Exception("algName 只能使用 sha1 或 md5");
            }
        }
    }
}
