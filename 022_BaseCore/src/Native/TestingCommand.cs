/*
 * Builds the commands for the testing flow and passes each one to MessageBuilder.Build.
 * StartTesting, EndTesting and CloseTesting get their bodies from TestingBaseJObject, and
 * StartTesting adds exam server and paper fields. Testing and TestingReport forward the body the
 * caller supplies unchanged.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace BaseCore.Native
{
    /// <summary>
    /// Every method sends MsgMIVEVOTeacherStudent. Only the "command" field in the body tells
    /// start, end and close apart.
    /// </summary>
    public class TestingCommand
    {
        /// <summary>
        /// 消息全转发
        /// </summary>
        public static MivevoCommand Testing(JObject msg, List<string> userIds = null) {
            // No reconnect argument is passed here, so Build's own default applies; userIds is
            // forwarded as given, including null.
            return MessageBuilder.Build(MivevoCmmandEnum.MsgMIVEVOTeacherStudent, msg, userIds : userIds, isUserOperation : true);
        }

        public static MivevoCommand StartTesting(TestingCommandDto dto, List<string> userIds = null, bool reconnect = false, bool? isUserOperation = true) { 
            // A null dto throws here, before any body is built.
            JObject msg = TestingBaseJObject(command: "start", homeworkId:dto.HomeworkId,interactionStatus:dto.InteractionStatus);
            // JObject.Add throws on a duplicate key, so these keys must stay distinct from the
            // four set by TestingBaseJObject.
            msg.Add("ip", dto.Ip);
            msg.Add("port", dto.Port);
            msg.Add("url", dto.TestingReportUrl);
            msg.Add("testingType", dto.TestingType);
            // The body key is paperType, while the value comes from MobilePaperType.
            msg.Add("paperType", dto.MobilePaperType);
            msg.Add("testingMode", dto.TestingMode);
            // isUserOperation is nullable here and passed through as given, so a caller can send
            // null; the other builders always pass true.
            return MessageBuilder.Build(MivevoCmmandEnum.MsgMIVEVOTeacherStudent, msg, userIds: userIds, reconnect: reconnect, isUserOperation: isUserOperation);
        }

        public static MivevoCommand EndTesting(string homeworkId, string interactionStatus, List<string> userIds = null, bool reconnect = false) {
            JObject msg = TestingBaseJObject(command: "end", homeworkId:homeworkId,interactionStatus:interactionStatus);
            return MessageBuilder.Build(MivevoCmmandEnum.MsgMIVEVOTeacherStudent, msg, userIds: userIds, reconnect: reconnect, isUserOperation : true);
        }

        public static MivevoCommand CloseTesting(string homeworkId, string interactionStatus, List<string> userIds = null, bool reconnect = false) {
            JObject msg = TestingBaseJObject(command: "close", homeworkId:homeworkId,interactionStatus:interactionStatus);
            return MessageBuilder.Build(MivevoCmmandEnum.MsgMIVEVOTeacherStudent, msg, userIds: userIds, reconnect: reconnect, isUserOperation: true);
        }

        public static MivevoCommand TestingReport(JObject msg, List<string> userIds = null, bool reconnect = false) {
            return MessageBuilder.Build(MivevoCmmandEnum.MsgMIVEVOTeacherStudent, msg, userIds: userIds, reconnect: reconnect, isUserOperation: true );
        }
        /// <summary>
        /// A new JObject is made on each call, so adding keys to one message never affects another;
        /// model is always "testing".
        /// </summary>
        private static JObject TestingBaseJObject(string command,string homeworkId ,string interactionStatus)
        {
            JObject msg = new JObject();
            msg.Add("model", "testing");
            msg.Add("command", command);
            msg.Add("homeworkId", homeworkId);
            msg.Add("interactionStatus", interactionStatus);
            return msg;
        }
    }
}
