/*
 * Gathers the API classes behind one object that hands each of them the same RestSharpUtil. Most
 * properties build a fresh API object on each read, so those objects keep no state between reads.
 * ClassEvaluationApi and FeedBackApi instead come from GetInstance, which keeps one static object
 * for the whole process.
 */
using Teaching.Core.Util;

namespace Teaching.ApiHub
{
    public class ApiClient
    {
        private readonly RestSharpUtil RestSharpUtil;
        public ApiClient(RestSharpUtil restSharpUtil)
        {
            this.RestSharpUtil = restSharpUtil;
        }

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
        /// GetInstance creates the object only on its first call, so the first caller's
        /// RestSharpUtil stays in use, and the cached evaluation types are shared by every
        /// ApiClient.
        /// </summary>
        public ClassEvaluationApi ClassEvaluationApi => ClassEvaluationApi.GetInstance(RestSharpUtil);
        public TrainingApi TrainingApi => new TrainingApi(RestSharpUtil);
        public EventTrackingApi EventTrackingApi => new EventTrackingApi(RestSharpUtil);
        public OssApi OssApi => OssApi.GetInstance(RestSharpUtil);
        public FeedBackApi FeedBackApi => FeedBackApi.GetInstance(RestSharpUtil);
        public DocumentApi DocumentApi => new DocumentApi(RestSharpUtil);
        public CurriculumApi CurriculumApi => new CurriculumApi(RestSharpUtil);
        public AuthorityApi AuthorityApi => new AuthorityApi(RestSharpUtil);
    }
}
