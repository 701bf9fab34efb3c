/*
 * Holds one outgoing command as a read-only bundle of an enum value, a JSON body and an optional
 * list of target user ids. All three are fixed by the constructor and exposed only through
 * getters.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace BaseCore.Native
{
    /// <summary>
    /// 网校通学生端WebSocket命令桥
    /// </summary>
    public class MivevoCommand
    {
        private MivevoCmmandEnum cmd;
        private IEnumerable<string> userIds;
        private JObject msg;

        public MivevoCommand(MivevoCmmandEnum cmd, JObject msg, IEnumerable<string> userIds = null)
        {
            this.cmd = cmd;
            // userIds defaults to null, so readers of UserIds must handle a null list.
            this.userIds = userIds;
            this.msg = msg;
        }

        public string Cmd
        {
            get
            {
                // Returns the enum member's name, or its number if the value is not a defined
                // member.
                return cmd.ToString();
            }
        }

        public IEnumerable<string> UserIds
        {
            get
            {
                return userIds;
            }
        }

        public JObject Msg
        {
            get
            {
                return msg;
            }
        }


    }
}
