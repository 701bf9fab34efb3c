/*
 * Base class for the API wrappers below, holding the shared RestSharpUtil that they send requests
 * through.
 */
using JalleRen.Core.Util;

namespace JalleRen.ApiHub
{
    public abstract class ApiBase
    {
        protected RestSharpUtil RestSharpUtil { get; private set; }

        public ApiBase(RestSharpUtil restSharpUtil)
        {
            RestSharpUtil = restSharpUtil;
        }
    }
}
