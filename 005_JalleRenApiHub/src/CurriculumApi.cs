/*
 * Handles the classroom curriculum on the server: create it, read the open one, finish it, delete
 * it and save its details. The methods report failure in different ways. Creation logs and returns
 * -1, and reading returns null unless the status is OPENING. Finishing does not inspect the reply,
 * while deleting and saving throw. SaveCurriculumAsync requires a positive id, such as the one
 * that creation returns.
 */
using JalleRen.Core.Model.Result;
using JalleRen.Core.Util;
using JalleRen.Logger;
using JalleRen.Model.Curriculum;
using System;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace JalleRen.ApiHub
{
    public class CurriculumApi : ApiBase
    {
        public CurriculumApi(RestSharpUtil restSharpUtil) : base(restSharpUtil)
        {
        }

        /// <summary>
        /// 创建CURRICULUM(课程)
        /// </summary>
        /// <returns></returns>
        public async Task<int> CreateCurriculumAsync(CurriculumDto dto)
        {
            // The fields are posted as form data, with snake_case names taken from this anonymous
            // object.
            var json = new
            {
                class_id = dto.ClassId,
                subject_id = dto.SubjectId,
                textbook_version_id = dto.TextbookVersionId,
                textbook_id = dto.TextbookId,
                catalog_id = dto.CatalogId,
                catalog_path = dto.CatalogPath,
                catalog_name = dto.CatalogName,
                client_id = dto.ClientId,
            };

            try
            {
                var responseResult = await RestSharpUtil.PostAsFormDataAsync<ResponseResult<CurriculumCreateResult>>("ibook/api/classroom/curriculum", json).ConfigureAwait(false);
                // BizSuccess guards the read of Body.Id. A business failure falls through to -1,
                // just as an exception does.
                if (responseResult != null && responseResult.BizSuccess)
                {
                    return responseResult.Body.Id;
                }
            }
            catch (Exception ex)
            {
                JalleRenLogManager.DefaultLogger.Error(ex.Message, ex);
            }

            // -1 marks failure, so callers must check for it before they use the id.
            return -1;
        }

        /// <summary>
        /// 获取课程
        /// </summary>
        /// <returns></returns>
        public async Task<Classroom> GetClassroomAsync()
        {
            var responseResult = await RestSharpUtil.GetAsync<ResponseResult<Classroom>>("ibook/api/classroom/curriculum").ConfigureAwait(false);
            // A missing body or any status other than OPENING counts as no open curriculum and
            // gives null.
            if (responseResult?.Body?.Status == "OPENING")
            {
                return responseResult.Body;
            }

            return null;
        }

        /// <summary>
        /// 关课
        /// </summary>
        /// <returns></returns>
        public async Task EndCurriculumAsync(int id)
        {
            var url = $"/ibook/api/classroom/curriculum/finish?curriculumId={id}";
            // The reply is not inspected, so only exceptions from PutAsync reach the caller.
            await RestSharpUtil.PutAsync(url).ConfigureAwait(false);
        }

        /// <summary>
        /// 删除课程
        /// </summary>
        /// <returns></returns>
        public async Task<bool> RemoveCurriculumAsync()
        {
            try
            {
                var responseResult = await RestSharpUtil.DeleteAsync<ResponseResult<object>>("/ibook/api/classroom/curriculum").ConfigureAwait(false);
                // A null or unsuccessful reply throws here. The catch below replaces that
                // exception with a generic one, so the server message does not reach the caller.
                if (responseResult == null || !responseResult.BizSuccess)
                {
                    throw new Exception("删除课程失败：" + responseResult?.Message);
                }
            }
            catch (Exception)
            {
                throw new Exception("删除课程失败,没有返回值");
            }

            // Returns true only when no exception occurred; a failure never produces false.
            return true;
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="name"></param>
        /// <param name="curriculumId"></param>
        /// <param name="subjectId"></param>
        /// <param name="textbookVersionId"></param>
        /// <param name="textbookId"></param>
        /// <param name="catalogId"></param>
        /// <returns></returns>
        public async Task<bool> SaveCurriculumAsync(string name, int curriculumId, int subjectId, int textbookVersionId, int textbookId, int catalogId)
        {
            // Rejects zero and negative ids, so a -1 from CreateCurriculumAsync cannot be saved.
            if (curriculumId <= 0)
            {
                throw new Exception($"课程id非法curriculumId:{curriculumId}");
            }

            var entity = new 
            {
                name = name,
                id = curriculumId,
                subject_id = subjectId,
                textbook_version_id = textbookVersionId,
                textbook_id = textbookId,
                catalog_id = catalogId
            };

            var responseResult = await RestSharpUtil.PostAsFormDataAsync<ResponseResult>("/ibook/api/classroom/curriculum/save", entity).ConfigureAwait(false);

            // Unlike creation, a failed save throws with the server message instead of returning a
            // marker value.
            if (responseResult == null || !responseResult.BizSuccess)
            {
                throw new Exception("保存课程失败，message：" + responseResult?.Message);
            }

            return true;
        }
    }
}
