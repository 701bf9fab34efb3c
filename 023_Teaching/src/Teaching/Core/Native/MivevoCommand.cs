/*
 * Bundles a command, a JSON message and optional target user ids for MivevoNetServer.Send, which
 * sends to every client when UserIds is null; Cmd returns the enum member's name.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace Teaching.Core.Native
{
    public class MivevoCommand
    {
        private MivevoCmmandEnum cmd;
        private IEnumerable<string> userIds;
        private JObject msg;

        public MivevoCommand(MivevoCmmandEnum cmd, JObject msg, IEnumerable<string> userIds = null)
        {
            this.cmd = cmd;
            this.userIds = userIds;
            this.msg = msg;
        }

        public string Cmd { get => cmd.ToString(); }
        public IEnumerable<string> UserIds { get => userIds;}
        public JObject Msg { get => msg; }
    }
}
