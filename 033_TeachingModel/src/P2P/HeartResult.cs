/*
 * Pairs a client id with the ClientStatus a heartbeat returned.
 */
using Newtonsoft.Json;

namespace Teaching.Model.P2P
{
    public class HeartResult
    {
        public string ClientId { get; set; }

        public ClientStatus ClientStatus { get; set; }
    }
}
