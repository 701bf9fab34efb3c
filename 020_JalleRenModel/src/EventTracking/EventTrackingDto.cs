/*
 * Collects one tracking event: the curriculum, grade, class, subject and course context, device
 * and OS data, the event type, a business ID and resource details. Newtonsoft.Json writes most
 * properties under the camel-case keys given in their JsonProperty attributes.
 */
using JalleRen.Model.EventTracking.Enum;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json;

namespace JalleRen.Model.EventTracking
{
    public class EventTrackingDto
    {
        //原始参数
        /// <summary>
        /// 课程ID
        /// </summary>
        [JsonProperty("id")]
        public int CurriculumId { get; set; }

        /// <summary>
        /// 课程名称
        /// </summary>
        [JsonProperty("name")]
        public string CurriculumName { get; set; }

        /// <summary>
        /// 年级ID
        /// </summary>
        [JsonProperty("gradeId")]
        public int GradeId { get; set; }

        /// <summary>
        /// 年级名称
        /// </summary>
        [JsonProperty("gradeName")]
        public string GradeName { get; set; }

        /// <summary>
        /// 班级ID
        /// </summary>
        [JsonProperty("classId")]
        public int ClassId { get; set; }

        /// <summary>
        /// 班级名称
        /// </summary>
        [JsonProperty("className")]
        public string ClassName { get; set; }

        /// <summary>
        /// 科目ID
        /// </summary>
        [JsonProperty("subjectId")]
        public int SubjectId { get; set; }

        /// <summary>
        /// 课程ID
        /// </summary>
        [JsonProperty("courseId")]
        public int CourseId { get; set; }

        /// <summary>
        /// 设备ID
        /// </summary>
        [JsonProperty("deviceId")]
        public string DeviceId { get; set; }

        /// <summary>
        /// 系统版本
        /// </summary>
        [JsonProperty("osVersion")]
        public string OSVersion { get; set; }

        /// <summary>
        /// 行为的枚举类型
        /// </summary>
        public EventTrackingType EventTrackingType { get; set; }

        /// <summary>
        /// 业务ID
        /// 如教材下载埋点，教材ID就是业务ID
        /// 如终端登录，登录接口返回的usercode就是业务ID
        /// </summary>
        [JsonProperty("businessId")]
        public string BusinessId { get; set; }

        /// <summary>
        /// StringEnumConverter writes this enum as its member name, such as "WEB_CLIENT", not as a
        /// number. EventTrackingType carries no converter or JsonProperty attribute of its own.
        /// </summary>
        [JsonProperty("client")]
        [JsonConverter(typeof(StringEnumConverter))]
        public LoginClientType ClientType { get; set; }

        [JsonProperty("questionCount")]
        public int QuestionCount { get; set; }

        [JsonProperty("provider")]
        public string Provider { get; set; }

        /// <summary>
        /// The C# name ServiceType is written under the JSON key resourceServiceType; Provider and
        /// ServiceType match the same pair of fields on Document.
        /// </summary>
        [JsonProperty("resourceServiceType")]
        public string ServiceType { get; set; }

        /// <summary>
        /// 资源类型
        /// </summary>
        [JsonProperty("resourceCategory")]
        public string EventTrackingResourceType { get; set; }

        /// <summary>
        /// Leaves EventTrackingType at 0, and no declared member has that value because the members
        /// start at 602.
        /// </summary>
        public EventTrackingDto()
        {
        }

        public EventTrackingDto(EventTrackingType eventTrackingType)
        {
            EventTrackingType = eventTrackingType;
        }

        /// <summary>
        /// Chains to the one-argument constructor, so the event type is set before BusinessId.
        /// </summary>
        public EventTrackingDto(EventTrackingType eventTrackingType, string businessId) : this(eventTrackingType)
        {
            BusinessId = businessId;
        }
    }
}
