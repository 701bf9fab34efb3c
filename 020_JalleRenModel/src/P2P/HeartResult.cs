/*
 * Reports a client's heartbeat state: its ID paired with an Active or Dispose status.
 */
namespace JalleRen.Model.P2P
{
    public enum ClientStatus
    {
        [Newtonsoft.Json.JsonProperty("ACTIVE")]
        Active,
        [Newtonsoft.Json.JsonProperty("DISPOSE")]
        Dispose
    }

    public class HeartResult
    {
        public string ClientId { get; set; }
        public ClientStatus ClientStatus { get; set; }
    }
}
