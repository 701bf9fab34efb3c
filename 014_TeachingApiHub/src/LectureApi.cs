/*
 * Reads lecture data for a teacher: a page of lectures by condition, the user's textbook for a
 * course, and the last folder chosen for a course. The last two read the current access token from
 * TokenManager at call time and put it in the query string.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Teaching.ApiHub.Model.Lecture;
using Teaching.ApiHub.Model.Result;
using Teaching.Core.Managers;
using Teaching.Core.Model.Result;
using Teaching.Core.Util;
using Teaching.Model.Lecture;

namespace Teaching.ApiHub
{
    /// <summary>
    /// 课堂教学相关API
    /// </summary>
    public class LectureApi : ApiBase
    {
        /// <inheritdoc />
        public LectureApi(RestSharpUtil restSharpUtil) : base(restSharpUtil)
        {
        }

        public async Task<ResponseResult<PageResult<Lecture>>> GetLecturesAsync(LectureCondition condition)
        {
            // The condition travels as a JSON POST body, and a null reply becomes an error result.
            var path = "/ibook/api/lecture/lecture-list";
            var response = await RestSharpUtil
                .PostAsJsonAsync<ResponseResult<PageResult<Lecture>>>(path, condition).ConfigureAwait(false);
            if (response == null)
            {
                return ResponseResult.CreateErrorResponseResult<PageResult<Lecture>>("获取备课资源失败");
            }

            return response;
        }

        public async Task<UserTextBook> GetUserTextBookAsync(int courseId)
        {
            var path = "/ibook/api/review/textbook-list?access_token=" + TokenManager.Inst.GetAccessToken();
            var response = await RestSharpUtil.GetAsync<ResponseResult<List<UserTextBook>>>(path).ConfigureAwait(false);
            // Takes the first textbook for the course whose TextbookId is below 100000000, and a
            // missing reply, body or match gives null. Example: for courseId 3, the items (course
            // 3, id 5) and (course 3, id 100000001) yield the first one.
            var userTextBook = response?.Body?.Where(item => item.CourseId == courseId && item.TextbookId < 100000000)
                .FirstOrDefault();
            if (userTextBook != null)
            {
                // The attached Textbook carries only VersionId, copied from the matched item, and
                // nothing else is filled in.
                userTextBook.Textbook = new Textbook
                {
                    VersionId = userTextBook.VersionId
                };
            }

            return userTextBook;
        }

        public async Task<ResponseResult<SelectedFolder>> GetSelectedFolder(int courseId)
        {
            var path =
                $"/ibook/api/user-last-selected-folder/course/{courseId}?access_token={TokenManager.Inst.GetAccessToken()}";
            var response = await RestSharpUtil.GetAsync<ResponseResult<SelectedFolder>>(path).ConfigureAwait(false);
            if (response == null)
            {
                return ResponseResult.CreateErrorResponseResult<SelectedFolder>("获取选中的文件夹失败");
            }

            return response;
        }
    }
}
