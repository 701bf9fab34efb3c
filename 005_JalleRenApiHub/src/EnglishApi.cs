/*
 * Queries the English dictionary service, either looking up one word in full or getting a list of
 * suggestions for partial input. Both methods turn a null reply into an error ResponseResult with
 * the same message, so callers check the result rather than test for null.
 */
using JalleRen.ApiHub.Model.EnglishDictionary;
using JalleRen.Core.Model.Result;
using JalleRen.Core.Util;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace JalleRen.ApiHub
{
    public class EnglishApi : ApiBase
    {
        public EnglishApi(RestSharpUtil restSharpUtil) : base(restSharpUtil)
        {
        }

        /// <summary>
        /// 查询英语词典
        /// </summary>
        /// <param name="word"></param>
        /// <returns></returns>
        public async Task<ResponseResult<EnglishWord>> QueryEnglishWordAsync(string word)
        {
            // The word is sent as a query parameter, not as part of the path.
            var url = "/ibook/api/classroom/word";
            var param = new
            {
                word = word,
            };

            var responseResult = await RestSharpUtil.GetAsync<ResponseResult<EnglishWord>>(url, param).ConfigureAwait(false);
            if (responseResult == null)
            {
                return ResponseResult.CreateErrorResponseResult<EnglishWord>("查询英语单词失败");
            }

            return responseResult;
        }

        /// <summary>
        /// 查询候选单词（英语字典联想词）
        /// </summary>
        /// <param name="word"></param>
        /// <returns></returns>
        public async Task<ResponseResult<List<string>>> QueryAlternativeWordsAsync(string word, CancellationToken cancellationToken = default)
        {
            var url = "/ibook/api/classroom/word/search";
            var param = new
            {
                // 查询词
                word  = word,
                // 结果条数
                count = 10
            };

            // The token is passed to GetAsync so a caller can cancel a pending suggestion request,
            // for example when the input changes. The request asks for 10 results.
            var responseResult = await RestSharpUtil.GetAsync<ResponseResult<List<string>>>(url, param, cancellationToken).ConfigureAwait(false);
            if (responseResult == null)
            {
                return ResponseResult.CreateErrorResponseResult<List<string>>("查询英语单词失败");
            }

            return responseResult;
        }
    }
}
