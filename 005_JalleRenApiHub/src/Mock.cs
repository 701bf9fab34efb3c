/*
 * Loads a canned response from disk: GetAsync reads Mock/<name>.json under the application base
 * directory on a worker thread, using Encoding.Default, and deserializes it into T with Json.NET.
 */
using Newtonsoft.Json;
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;

namespace JalleRen.ApiHub
{
    class Mock
    {
        internal static async Task<T> GetAsync<T>(string jsonFileName)
        {
            var result = await Task.Run(() =>
            {
                var jsonText = File.ReadAllText(AppDomain.CurrentDomain.BaseDirectory + "/Mock/" + jsonFileName + ".json", Encoding.Default);
                return JsonConvert.DeserializeObject<T>(jsonText);
            }).ConfigureAwait(false);
            return result;
        }
    }
}
