/*
 * Lists the states, Active or Dispose, that a heartbeat result reports.
 */
using Newtonsoft.Json;

namespace Teaching.Model.P2P
{
    public enum ClientStatus
    {
        [JsonProperty("ACTIVE")]
        Active = 0,
        [JsonProperty("DISPOSE")]
        Dispose = 1
    }
}
