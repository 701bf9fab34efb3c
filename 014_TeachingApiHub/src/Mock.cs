/*
 * Deserializes T from Mock/<name>.json under the application base directory, read on a pool thread
 * with the system default encoding; a missing file surfaces as the task's exception.
 */
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Teaching.ApiHub
{
    internal class Mock
    {
        internal static async Task<T> GetAsync<T>(string jsonFileName)
        {
            return await Task.Run(() =>
                JsonConvert.DeserializeObject<T>(
                    File.ReadAllText(AppDomain.CurrentDomain.BaseDirectory + "/Mock/" + jsonFileName + ".json",
                        Encoding.Default))).ConfigureAwait(false);
        }
    }
}
