/*
 * Looks up an English word and suggests alternative words. A null response becomes an error
 * result, so callers always get a non-null ResponseResult.
 */
using Teaching.ApiHub.Model.EnglishDictionary;
using Teaching.Core.Model.Result;
using Teaching.Core.Util;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Teaching.ApiHub
{
    public class EnglishApi : ApiBase
    {
        public EnglishApi(RestSharpUtil restSharpUtil) : base(restSharpUtil)
        {
        }

        /// <summary>
        /// 获取英语单词
        /// </summary>
        /// <param name="word"></param>
        /// <returns></returns>
        public async Task<ResponseResult<EnglishWord>> QueryEnglishWordAsync(string word)
        {
            var uri = "/ibook/api/classroom/word";
            // The word is passed as a request parameter to the GET.
            var body = new
            {
                word
            };
            var responseResult = await RestSharpUtil.GetAsync<ResponseResult<EnglishWord>>(uri, body).ConfigureAwait(false);
            if (responseResult == null)
            {
                return ResponseResult.CreateErrorResponseResult<EnglishWord>("查询英语单词失败");
            }
            return responseResult;
        }
        /// <summary>
        /// Requests a count of 10 candidate words. The cancellation token is passed on to the GET,
        /// so the caller can cancel a pending lookup.
        /// </summary>
        public async Task<ResponseResult<List<string>>> QueryAlternativeWordsAsync(string word, CancellationToken cancellationToken = default)
        {
            var uri = "/ibook/api/classroom/word/search";
            var body = new
            {
                word,
                count = 10
            };
            var responseResult = await RestSharpUtil.GetAsync<ResponseResult<List<string>>>(uri, body, cancellationToken).ConfigureAwait(false);
            if (responseResult == null)
            {
                return ResponseResult.CreateErrorResponseResult<List<string>>("查询英语单词失败");
            }
            return responseResult;
        }
    }
}
