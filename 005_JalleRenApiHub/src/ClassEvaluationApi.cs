/*
 * Loads the class evaluation rules visible to the classroom performance role, kept separately for
 * students and for groups, and caches each list in the one shared instance. The public methods
 * call GetAllEvaluationTypeAsync, which passes a fetch delegate to the cache method. That delegate
 * runs only when the cache for that target is null or empty. Entries that have children are
 * one-key reward groups. The public methods split the list into plain rules and the children of
 * the first such group.
 */
using JalleRen.ApiHub.Model.ClassEvaluation;
using JalleRen.Core.Extensions;
using JalleRen.Core.Model.Result;
using JalleRen.Core.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace JalleRen.ApiHub
{
    public class ClassEvaluationApi : ApiBase
    {
        private IEnumerable<ClassEvaluationType> studentClassEvaluationTypes;
        private IEnumerable<ClassEvaluationType> groupClassEvaluationTypes;

        private static ClassEvaluationApi instance;

        private ClassEvaluationApi(RestSharpUtil restSharpUtil) : base(restSharpUtil)
        {
        }

        /// <summary>
        /// The first call fixes the RestSharpUtil used. Later calls return that instance and ignore
        /// their argument.
        /// </summary>
        public static ClassEvaluationApi GetInstance(RestSharpUtil restSharpUtil)
        {
            if (instance == null)
            {
                instance = new ClassEvaluationApi(restSharpUtil);
            }

            return instance;
        }

        public async Task<IEnumerable<ClassEvaluationType>> GetEvaluationTypeWithoutOneKeyRewardAsync(EvaluationTargetType evaluationTargetType)
        {
            // Keeps only entries without children. A parent entry that holds one-key reward
            // children is therefore left out.
            return (await GetAllEvaluationTypeAsync(evaluationTargetType).ConfigureAwait(false)).Where(t => !t.Child.Any());
        }

        public async Task<IEnumerable<ClassEvaluationType>> GetOneKeyRewardTypeAsync(EvaluationTargetType evaluationTargetType)
        {
            // Returns the children of the first entry that has any, or null when no entry has
            // children.
            return (await GetAllEvaluationTypeAsync(evaluationTargetType).ConfigureAwait(false)).FirstOrDefault(t => t.Child.Any())?.Child;
        }

        private async Task<IEnumerable<ClassEvaluationType>> GetAllEvaluationTypeAsync(EvaluationTargetType evaluationTargetType)
        {
            return await GetAllEvaluationTypeFromCacheAsync(evaluationTargetType, async (type) => {
                string url = $"/ibook/api/class-evaluation/manager/visible-rules";

                // The query parameters carry the target type and a fixed visitor role.
                var evaluationTypes = (await RestSharpUtil.GetAsync<ResponseResult<IEnumerable<ClassEvaluationType>>>(url, new
                {
                    evaluation_target_type = type,
                    visitor_role = "CLASSROOM_PERFORMANCE",
                }).ConfigureAwait(false)).Body;

                var baseUri = RestSharpUtil.Client.BaseUrl?.AbsoluteUri;

                if (!string.IsNullOrWhiteSpace(baseUri))
                {
                    evaluationTypes.ForEach(item =>
                    {
                        item.Icon = baseUri + "ibook" + item.Icon;
                    });
                }

                return evaluationTypes;
            }).ConfigureAwait(false);
        }

        private async Task<IEnumerable<ClassEvaluationType>> GetAllEvaluationTypeFromCacheAsync(EvaluationTargetType evaluationTargetType, Func<EvaluationTargetType, Task<IEnumerable<ClassEvaluationType>>> task)
        {
            switch (evaluationTargetType)
            {
                case EvaluationTargetType.STUDENT:
                    // An empty cached list counts as missing, so an empty answer from the server
                    // is fetched again on the next call.
                    if (studentClassEvaluationTypes.IsNullOrEmpty())
                    {
                        studentClassEvaluationTypes = await task(evaluationTargetType).ConfigureAwait(false);
                    }
                    return studentClassEvaluationTypes;

                case EvaluationTargetType.GROUP:
                    if (groupClassEvaluationTypes.IsNullOrEmpty())
                    {
                        groupClassEvaluationTypes = await task(evaluationTargetType).ConfigureAwait(false);
                    }
                    return groupClassEvaluationTypes;

                default:
                    // Any other target type gets an empty list and no request is sent.
                    return new List<ClassEvaluationType>();
            }
        }
    }
}
