/*
 * Gives one property per API area, each built on the RestSharpUtil passed in at construction. Most
 * properties create a new wrapper on every read, so callers need not keep one. ClassEvaluationApi,
 * OssApi and FeedBackApi come from static GetInstance methods instead.
 */
using JalleRen.Core.Util;

namespace JalleRen.ApiHub
{
    public class ApiClient
    {
        private readonly RestSharpUtil RestSharpUtil;

        public ApiClient(RestSharpUtil restSharpUtil)
        {
            RestSharpUtil = restSharpUtil;
        }

        /// <summary>
        /// Each read of a property that uses new builds a fresh wrapper object that shares this
        /// client's RestSharpUtil.
        /// </summary>
        public ClientVersionApi ClientVersionApi => new ClientVersionApi(RestSharpUtil);
        public HomeworkApi HomeworkApi => new HomeworkApi(RestSharpUtil);

        public TutorialApi TutorialApi => new TutorialApi(RestSharpUtil);

        public EnglishApi EnglishApi => new EnglishApi(RestSharpUtil);

        public GuideApi GuideApi => new GuideApi(RestSharpUtil);

        public NetPadApi NetPadApi => new NetPadApi(RestSharpUtil);
       
        public OcrApi OcrApi => new OcrApi(RestSharpUtil);

        public BehaviorApi BehaviorApi => new BehaviorApi(RestSharpUtil);

        public LectureApi LectureApi => new LectureApi(RestSharpUtil);

        public ClassApi ClassApi => new ClassApi(RestSharpUtil);

        public TestingApi TestingApi => new TestingApi(RestSharpUtil);

        /// <summary>
        /// GetInstance keeps one static instance, created with the first RestSharpUtil it receives.
        /// Its cached evaluation types therefore outlive any single ApiClient, and later arguments
        /// are ignored.
        /// </summary>
        public ClassEvaluationApi ClassEvaluationApi => ClassEvaluationApi.GetInstance(RestSharpUtil);

        public TrainingApi TrainingApi => new TrainingApi(RestSharpUtil);

        public EventTrackingApi EventTrackingApi => new EventTrackingApi(RestSharpUtil);

        public OssApi OssApi => OssApi.GetInstance(RestSharpUtil);

        public FeedBackApi FeedBackApi => FeedBackApi.GetInstance(RestSharpUtil);

        public DocumentApi DocumentApi => new DocumentApi(RestSharpUtil);

        public CurriculumApi CurriculumApi => new CurriculumApi(RestSharpUtil);
    }
}
