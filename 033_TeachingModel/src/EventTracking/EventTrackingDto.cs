/*
 * Describes one tracked usage event for JSON serialization with Newtonsoft, combining curriculum
 * context, device details and an event code. Most properties carry explicit JsonProperty names, so
 * their C# names differ from the wire names. The constructors preset only the event type and,
 * optionally, a business id; every other field is filled by assignment.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Teaching.Model.EventTracking.Enum;

namespace Teaching.Model.EventTracking
{
    public class EventTrackingDto
    {
        /// <summary>
        /// The curriculum's id and name are written under the generic keys "id" and "name".
        /// </summary>
        [JsonProperty("id")]
        public int CurriculumId { get; set; }

        [JsonProperty("name")]
        public string CurriculumName { get; set; }

        [JsonProperty("gradeId")]
        public int GradeId { get; set; }

        [JsonProperty("gradeName")]
        public string GradeName { get; set; }

        [JsonProperty("classId")]
        public int ClassId { get; set; }

        [JsonProperty("className")]
        public string ClassName { get; set; }

        [JsonProperty("subjectId")]
        public int SubjectId { get; set; }

        [JsonProperty("courseId")]
        public int CourseId { get; set; }

        /// <summary>
        /// 设备ID
        /// </summary>
        [JsonProperty("deviceId")]
        public string DeviceId { get; set; }

        /// <summary>
        /// 系统版本号
        /// </summary>
        [JsonProperty("osVersion")]
        public string OSVersion { get; set; }

        /// <summary>
        /// 上报类型
        /// </summary>
        public EventTrackingType EventTrackingType { get; set; }

        /// <summary>
        /// 业务ID(电子档/班级模版/课件ID/课堂快照/测试快照ID/投票ID)
        /// </summary>
        [JsonProperty("businessId")]
        public string BusinessId{ get; set; }
        
        /// <summary>
        /// 客户端类型
        /// </summary>
        [JsonProperty("client")]
        [JsonConverter(typeof(StringEnumConverter))]
        public LoginClientType ClientType { get; set;}
        
        /// <summary>
        /// 投票题量
        /// </summary>
        [JsonProperty("questionCount")]
        public int QuestionCount { get; set; }

        /// <summary>
        /// 第三方试题提供方
        /// </summary>
        [JsonProperty("provider")]
        public string Provider { get; set; }

        /// <summary>
        /// 资源服务类型
        /// </summary>
        [JsonProperty("resourceServiceType")]
        public string ServiceType { get; set; }

        /// <summary>
        /// 资源Type
        /// </summary>
        [JsonProperty("resourceCategory")]
        public string EventTrackingResourceType { get; set; }

        /// <summary>
        /// EventTrackingType has no JsonProperty or converter, so its key is the property name and
        /// its value form follows the serializer settings, which is numeric under Newtonsoft's
        /// defaults. ClientType, by contrast, is written as its enum name, such as "WEB_CLIENT".
        /// </summary>
        public EventTrackingDto()
        {
        }

        public EventTrackingDto(EventTrackingType eventTrackingType)
        {
            this.EventTrackingType = eventTrackingType;
        }

        /// <summary>
        /// Chains to the single-argument constructor, so the event type is set before BusinessId.
        /// </summary>
        public EventTrackingDto(EventTrackingType eventTrackingType, string businessId) : this(eventTrackingType)
        {
            this.BusinessId = businessId;
        }
    }
}
