/*
 * Holds the RestSharpUtil that each API wrapper derives from and sends its requests through.
 */
using JalleRen.Core.Util;

namespace Lecture.ApiHub {
    public abstract class ApiBase {
        protected RestSharpUtil RestSharpUtil { get; private set; }
        public ApiBase(RestSharpUtil restSharpUtil) {
            this.RestSharpUtil = restSharpUtil;
        }
    }
}
