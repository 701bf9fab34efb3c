/*
 * Base for each API class below, holding the RestSharpUtil that is set once in the constructor and
 * used by every request.
 */
using Teaching.Core.Util;

namespace Teaching.ApiHub
{
    public abstract class ApiBase
    {
        protected RestSharpUtil RestSharpUtil { get; private set; }
        public ApiBase(RestSharpUtil restSharpUtil)
        {


            this.RestSharpUtil = restSharpUtil;
           
        }
    }
}
