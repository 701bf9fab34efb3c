/*
 * Wraps the curriculum lifecycle calls: create, look up the open classroom, finish, delete and
 * rename. The methods report failure in different ways. Creating returns -1, lookup returns null
 * and finishing ignores the result, while deleting and saving throw.
 */
using System;
using System.Threading.Tasks;
using Teaching.Core.Model.Result;
using Teaching.Core.Util;
using Teaching.Logger;
using Teaching.Model.Curriculum;

namespace Teaching.ApiHub
{
    public class CurriculumApi : ApiBase
    {
        public CurriculumApi(RestSharpUtil restSharpUtil) : base(restSharpUtil)
        {
        }


        /// <summary>
        /// 创建课程
        /// </summary>
        /// <param name="dto"></param>
        /// <returns></returns>
        public async Task<int> CreateCurriculumAsync(CurriculumDto dto)
        {
            // The class, subject and client IDs are posted as form data. The new curriculum's Id
            // is returned only when the response reports BizSuccess. Any other outcome returns -1,
            // and exceptions are logged rather than rethrown.
            var body = new
            {
                classId = dto.ClassId,
                subjectId = dto.SubjectId,
                clientId = dto.ClientId
            };
            try
            {
                var responseResult =
                    await RestSharpUtil.PostAsFormDataAsync<ResponseResult<CurriculumCreateResult>>("ibook/api/classroom/curriculum", body)
                                   .ConfigureAwait(false);
                if (responseResult != null && responseResult.BizSuccess)
                {
                    return responseResult.Body.Id;
                }
            }
            catch (Exception e)
            {
                JalleRenLogManager.DefaultLogger.Error(e.Message, e);
            }
            return -1;
        }

        /// <summary>
        /// 获取教室
        /// </summary>
        /// OPENING: 进行中,                   -> 1、过渡页面；2、教学环节
        /// CLASS_REPORTED: 撰写总结报告中,    -> 1、总结报告
        /// HISTORY: 已开课
        /// <returns></returns>
        public async Task<Classroom> GetClassroomAsync()
        {
            var responseResult = await RestSharpUtil.GetAsync<ResponseResult<Classroom>>("ibook/api/classroom/curriculum").ConfigureAwait(false);
            // Only a classroom whose Status is OPENING is returned. CLASS_REPORTED, HISTORY or a
            // missing body all yield null, so callers treat null as meaning there is no open
            // classroom.
            if (responseResult?.Body?.Status == "OPENING")
            {
                return responseResult.Body;
            }
            return null;
        }

        /// <summary>
        /// 结束课程
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public async Task EndCurriculumAsync(int id)
        {
            var uri = $"/ibook/api/classroom/curriculum/finish?curriculumId={id}";

            // 如果遇到接口404，不再关心错误，点击结束课就退出课堂
            await RestSharpUtil.PutAsync(uri).ConfigureAwait(false);
        }
        /// <summary>
        /// 删除课程
        /// </summary>
        /// <returns></returns>
        public async Task<bool> RemoveCurriculumAsync()
        {
            // Deletes the current curriculum without sending any ID. The catch replaces every
            // exception with one that carries a fixed message, including the exception thrown just
            // above for a null or non-BizSuccess response. As a result the server's Message never
            // reaches the caller. True is returned only on success.
            try
            {
                var responseResult = await RestSharpUtil.DeleteAsync<ResponseResult<object>>("/ibook/api/classroom/curriculum").ConfigureAwait(false);
                if (responseResult == null || !responseResult.BizSuccess)
                {
                    throw new Exception("删除课程失败：" + responseResult?.Message);
                }
            }
            catch (Exception)
            {
                throw new Exception("删除课程失败,没有返回值");
            }
            return true;
        }

        /// <summary>
        /// 保存课程名称
        /// </summary>
        /// <param name="name"></param>
        /// <param name="curriculumId"></param>
        /// <param name="subjectId"></param>
        /// <returns></returns>
        public async Task<bool> SaveCurriculumAsync(string name, int curriculumId, int subjectId)
        {
            // IDs of zero or less are rejected before any request is made. For example, the -1
            // that CreateCurriculumAsync returns on failure throws here.
            if (curriculumId <= 0)
            {
                throw new Exception($"课程id非法curriculumId:{curriculumId}");
            }

            var body = new
            {
                name,
                curriculumId,
                subjectId
            };
            var uri = "/ibook/api/classroom/curriculum/save";
            var responseResult = await RestSharpUtil.PostAsFormDataAsync<ResponseResult>(uri, body)
                                                      .ConfigureAwait(false);
            // A null or non-BizSuccess response throws with the server message. Otherwise the
            // result is always true.
            if (responseResult == null || !responseResult.BizSuccess)
            {
                throw new Exception("保存课程失败，message：" + responseResult?.Message);
            }
            return true;
        }
    }
}
