/*
 * Supplies the classroom evaluation types for students or groups and splits them into plain types
 * and the one-key-reward children. One shared instance caches each target type's list after its
 * first fetch, so later calls reuse it. The fetch itself is passed as a delegate into the cache
 * step, which decides whether to run it.
 */
using Teaching.ApiHub.Model.ClassEvaluation;
using Teaching.Core.Extensions;
using Teaching.Core.Model.Result;
using Teaching.Core.Util;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Teaching.ApiHub
{
    public class ClassEvaluationApi : ApiBase
    {
        /// <summary>
        /// These are per-target caches that start empty. While IsNullOrEmpty reports a cache as
        /// empty it counts as not cached, so a server reply with no types is fetched again on the
        /// next call.
        /// </summary>
        private IEnumerable<ClassEvaluationType> studentClassEvaluationTypes = new List<ClassEvaluationType>();

        private IEnumerable<ClassEvaluationType> groupClassEvaluationTypes = new List<ClassEvaluationType>();

        private static ClassEvaluationApi instance = null;

        private ClassEvaluationApi(RestSharpUtil restSharpUtil) : base(restSharpUtil)
        {
        }

        public static ClassEvaluationApi GetInstance(RestSharpUtil restSharpUtil)
        {
            if (instance == null)
            {
                instance = new ClassEvaluationApi(restSharpUtil);
            }
            return instance;
        }

        /// <summary>
        /// Keeps only the types whose Child list is empty, leaving out any parent that groups
        /// children.
        /// </summary>
        public async Task<IEnumerable<ClassEvaluationType>> GetEvaluationTypeWithoutOneKeyRewardAsync(EvaluationTargetType evaluationTargetType)
        {
            return (await GetAllEvaluationTypeAsync(evaluationTargetType).ConfigureAwait(false)).Where(t => !t.Child.Any());
        }

        public async Task<IEnumerable<ClassEvaluationType>> GetOneKeyRewardTypeAsync(EvaluationTargetType evaluationTargetType)
        {
            // Returns the Child list of the first type that has children, or null when no type has
            // any.
            return (await GetAllEvaluationTypeAsync(evaluationTargetType).ConfigureAwait(false)).FirstOrDefault(t => t.Child.Any())?.Child;
        }

        private async Task<IEnumerable<ClassEvaluationType>> GetAllEvaluationTypeAsync(EvaluationTargetType evaluationTargetType)
        {

            return await GetAllEvaluationTypeFromCacheAsync(evaluationTargetType, async type =>
            {
                var uri = "/ibook/api/class-evaluation/manager/visible-rules";
                // The target type and the fixed rule type CLASSROOM_PERFORMANCE are passed as
                // request parameters.
                var parameters = new
                {
                    targetType = type,
                    ruleType = "CLASSROOM_PERFORMANCE"
                };
                var items = (await RestSharpUtil.GetAsync<ResponseResult<IEnumerable<ClassEvaluationType>>>(uri, parameters)
                                                .ConfigureAwait(false)).Body;
                // Each icon is prefixed with the client's base AbsoluteUri plus "ibook". For
                // example, a base of base/ and an icon of /a.png give base/ibook/a.png. Without a
                // base address the icons stay unchanged.
                var baseUri = RestSharpUtil.Client.BaseUrl?.AbsoluteUri;
                if (!string.IsNullOrWhiteSpace(baseUri))
                {
                    items.ForEach(item => { item.Icon = baseUri + "ibook" + item.Icon; });
                }
                return items;
            }).ConfigureAwait(false);
        }

        private async Task<IEnumerable<ClassEvaluationType>> GetAllEvaluationTypeFromCacheAsync(EvaluationTargetType evaluationTargetType, System.Func<EvaluationTargetType, Task<IEnumerable<ClassEvaluationType>>> task)
        {

            // A target type other than STUDENT or GROUP gets a new empty list, and the fetch
            // delegate never runs.
            switch (evaluationTargetType)
            {
                case EvaluationTargetType.STUDENT:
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
                    return new List<ClassEvaluationType>();

            }
        }
    }
}
