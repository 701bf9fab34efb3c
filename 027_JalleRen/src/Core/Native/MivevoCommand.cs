/*
 * Bundles a command, its JSON message and optional recipient ids for MivevoNetServer.Send, which
 * sends to every client when the id list is null.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace JalleRen.Core.Native
{
    public class MivevoCommand
    {
        public MivevoCommand(MivevoCmmandEnum cmd, JObject msg, IEnumerable<string> userIds = null)
        {
            this.cmd = cmd;
            this.userIds = userIds;
            this.msg = msg;
        }

        private MivevoCmmandEnum cmd;
        private IEnumerable<string> userIds;
        private JObject msg;

        /// <summary>
        /// Exposes the enum member's name as the command string.
        /// </summary>
        public string Cmd => cmd.ToString();

        public IEnumerable<string> UserIds => userIds;

        public JObject Msg => msg;
    }

}
