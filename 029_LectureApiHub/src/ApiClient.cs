/*
 * Exposes the backend API wrappers over the one RestSharpUtil given at construction, so every
 * request made through a client shares its base URL and client header. Most getters build a fresh
 * wrapper on each access; OssApi and FeedBackApi instead come from process-wide cached instances.
 */
using JalleRen.Core.Util;

namespace Lecture.ApiHub {
    public class ApiClient {
        private readonly RestSharpUtil RestSharpUtil;
        public ApiClient(RestSharpUtil restSharpUtil) {
            this.RestSharpUtil = restSharpUtil;
        }

        /// <summary>
        /// 版本API
        /// </summary>
        public ClientVersionApi ClientVersionApi {
            get {
                return new ClientVersionApi(RestSharpUtil);
            }
        }

        /// <summary>
        ///  备课API
        /// </summary>
        public LectureApi LectureApi {
            get { return new LectureApi(RestSharpUtil); }
        }

        /// <summary>
        /// Oss API
        /// </summary>
        public OssApi OssApi {
            get {
                // The cached instance keeps the RestSharpUtil of whichever ApiClient asked first,
                // so a later client with a different RestSharpUtil still gets the first one.
                return OssApi.GetInstance(RestSharpUtil);
            }
        }

        /// <summary>
        /// FeedBack API
        /// </summary>
        public FeedBackApi FeedBackApi {
            get {
                return FeedBackApi.GetInstance(RestSharpUtil);
            }
        }

        /// <summary>
        /// Curriculum API
        /// </summary>
        public CurriculumApi CurriculumApi {
            get {
                return new CurriculumApi(RestSharpUtil);
            }
        }

        /// <summary>
        /// Authority API
        /// </summary>
        public AuthorityApi AuthorityApi {
            get {
                return new AuthorityApi(RestSharpUtil);
            }
        }
    }
}
