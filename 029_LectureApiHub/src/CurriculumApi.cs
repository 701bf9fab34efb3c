/*
 * Manages a classroom curriculum on the server: create it, query the one that is open, finish it,
 * delete it, and save it under a name. Creation returns the id that EndCurriculumAsync and
 * SaveCurriculumAsync take. Failures are handled differently per method: creation returns -1, the
 * query returns null, and removal and saving throw.
 */
using JalleRen.Core.Model.Result;
using JalleRen.Core.Util;
using JalleRen.Logger;
using Lecture.Model.Curriculum;
using RestSharp;
using System;
using System.Threading.Tasks;

namespace Lecture.ApiHub {
    /// <summary>
    /// 课程API
    /// </summary>
    public class CurriculumApi : ApiBase {
        /// <summary>
        /// 构造函数，传入restSharpUtil
        /// </summary>
        /// <param name="restSharpUtil">restSharpUtil</param>
        public CurriculumApi(RestSharpUtil restSharpUtil) : base(restSharpUtil) {
        }

        /// <summary>
        /// 创建课程
        /// </summary>
        /// <returns></returns>
        public async Task<int> CreateCurriculumAsync(CurriculumDto dto) {
            var body = new {
                classId = dto.ClassId,
                subjectId = dto.SubjectId,
                clientId = dto.ClientId
            };
            try {
                var result = await RestSharpUtil.PostAsFormDataAsync<ResponseResult<CurriculumCreateResult>>("ibook/api/classroom/curriculum", body).ConfigureAwait(false);
                // A null result, BizSuccess false, or a null Body (its exception is caught and
                // logged) all give -1, so callers must test for -1 before using the id.
                if (result != null && result.BizSuccess) {
                    return result.Body.Id;
                }
            } catch (Exception ex) {
                JalleRenLogManager.DefaultLogger.Error(ex.Message, ex);
            }
            return -1;
        }

        /// <summary>
        /// 获取正在上课的课程
        /// </summary>
        /// <returns></returns>
        public async Task<Classroom> GetClassroomAsync() {
            // There is no try block, so exceptions from GetAsync reach the caller; a missing body
            // or any status other than exactly OPENING gives null.
            var result = await RestSharpUtil.GetAsync<ResponseResult<Classroom>>("ibook/api/classroom/curriculum").ConfigureAwait(false);
            if (result?.Body?.Status == "OPENING") {
                return result.Body;
            }
            return null;
        }

        /// <summary>
        /// 结束课程
        /// </summary>
        /// <returns></returns>
        public async Task EndCurriculumAsync(int id) {
            // The response is neither read nor checked, so a rejected finish goes unreported
            // unless PutAsync throws.
            await RestSharpUtil.PutAsync($"/ibook/api/classroom/curriculum/finish?curriculumId={id}").ConfigureAwait(false);
        }

        /// <summary>
        /// 删除课程
        /// </summary>
        /// <returns></returns>
        public async Task<bool> RemoveCurriculumAsync() {
            try {
                var url = "/ibook/api/classroom/curriculum";
                var response = await RestSharpUtil.DeleteAsync<ResponseResult<object>>(url).ConfigureAwait(false);
                // The exception thrown below is caught by the catch that follows and replaced, so
                // callers always get the generic message and never the server's Message.
                if (response == null || !response.BizSuccess) {
                    throw new Exception("删除课程失败：" + response?.Message);
                }
            } catch (Exception) {
                throw new Exception("删除课程失败,没有返回值");
            }
            return true;
        }

        /// <summary>
        /// 保存课程
        /// </summary>
        /// <returns></returns>
        public async Task<bool> SaveCurriculumAsync(string name, int curriculumId, int subjectId) {
            // Rejects zero and negative ids, including the -1 that CreateCurriculumAsync returns
            // on failure.
            if (curriculumId <= 0) {
                throw new Exception($"课程id非法curriculumId:{curriculumId}");
            }
            var body = new {
                name = name,
                curriculumId = curriculumId,
                subjectId = subjectId
            };
            var url = "/ibook/api/classroom/curriculum/save";
            // Exceptions from the post reach the caller, and a null or unsuccessful response
            // throws with the server message, so true means the save succeeded.
            var response = await RestSharpUtil.PostAsFormDataAsync<ResponseResult>(url, body).ConfigureAwait(false);
            if (response == null || !response.BizSuccess) {
                throw new Exception("保存课程失败，message：" + response?.Message);
            }

            return true;
        }
    }
}
