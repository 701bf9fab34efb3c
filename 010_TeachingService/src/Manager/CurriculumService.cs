/*
 * A single shared instance wraps the teacher `CurriculumApi` and holds the current curriculum and
 * its id. `GetCourseAsync` is the only method that fills `currentCurriculum` and `CurriculumId`.
 * Creating a curriculum reloads through it, while ending or removing one clears the cached
 * curriculum. `IsCurriculumLoaded` is a separate flag: it is set only by `CurriculumLoaded`, which
 * also fires `CurriculumLoadedAction`, and reset by end and remove. `CheckCurriculumClientIdAsync`
 * ends and recreates the curriculum when its stored `ClientId` differs from this device's GUID.
 */
namespace Teaching.Service.Manager
{
    using System;
    using System.Threading.Tasks;
    using System.ComponentModel;
    using Teaching.ApiHub;
    using Teaching.Core.Util;
    using Teaching.Model.Curriculum;
    using Teaching.Logger;
    using Teaching.Core.Configuration;

    /// <summary>
    /// 课程相关Service
    /// </summary>
    public class CurriculumService
    {
        private int curriculumId;
        public int CurriculumId
        {
            get => curriculumId;
            set
            {
                // Assigning the same id raises no `PropertyChanged`. The event starts with an
                // empty handler, so it can be raised here without a null check.
                if (curriculumId == value) return;
                curriculumId = value;
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(CurriculumId)));
            }

        }

        public bool IsCurriculumLoaded { get; set; } = false;

        /// <summary>
        /// 课程加载完毕后要执行的方法
        /// </summary>
        public event Action CurriculumLoadedAction;

        /// <summary>
        /// 当前课程
        /// </summary>
        private Curriculum currentCurriculum = null;
        public Curriculum CurrentCurriculum
        {
            get
            {
                // The load is started but not awaited. The first read while empty returns null,
                // and a later read sees the curriculum once `GetCourseAsync` has finished.
                if (currentCurriculum == null)
                    GetCourseAsync().ConfigureAwait(false);
                return currentCurriculum;
            }
        }

        /// <summary>
        /// 课程Api
        /// </summary>
        private static CurriculumApi CurriculumApi => ApiClientFactory.BuildApiClient(ClientType.Teacher).Default.CurriculumApi;

        /// <summary>
        /// 是否存在课程
        /// </summary>
        public bool IsExistTeachingCourse
        {
            get
            {
                // Reads the field directly, so unlike `CurrentCurriculum` it never starts a load.
                return currentCurriculum != null;
            }
        }


        #region
        public static CurriculumService Inst { get; private set; }
        private CurriculumService() { }
        /// <summary>
        /// The private constructor plus this static constructor mean `Inst` is the only instance.
        /// </summary>
        static CurriculumService()
        {
            Inst = new CurriculumService();
        }
        #endregion

        /// <summary>
        /// 获取课程(TeacherId 对应 UserId)
        /// </summary>
        /// <returns>成功：课程Id 失败：-1</returns>
        public async Task<int> GetCourseAsync(Action<Classroom> success = null)
        {
            Classroom data = await CurriculumApi.GetClassroomAsync().ConfigureAwait(false);
            // When the API returns null, the curriculum is cleared and -1 is returned without
            // calling `success`; `CurriculumId` keeps its previous value. Otherwise `CurriculumId`
            // is set, raising `PropertyChanged` if it changed, before the callback receives the
            // whole `Classroom`.
            if (data == null)
            {
                currentCurriculum = null;
                return -1;
            }

            currentCurriculum = data.Curriculum;
            CurriculumId = currentCurriculum.Id;
            success?.Invoke(data);
            return currentCurriculum.Id;
        }

        /// <summary>
        /// 创建课程
        /// </summary>
        /// <param name="dto"></param>
        /// <returns>成功：课程Id 失败：-1</returns>
        public async Task<int> CreateCurriculumAsync(CurriculumDto dto, Action success = null)
        {
            // The device GUID stamped here is what `CheckCurriculumClientIdAsync` later compares
            // against.
            dto.ClientId = JalleRenConfiguration.GetDeviceGUID();
            int curriculumId = await CurriculumApi.CreateCurriculumAsync(dto).ConfigureAwait(false);

            JalleRenLogManager.DefaultLogger.Info($"创建课程结束：{curriculumId}");

            // Any id of 0 or below is treated as failure: it is returned unchanged, with no reload
            // and no callback. On success the reload is awaited first, so the callback already
            // sees the new `CurrentCurriculum`.
            if (curriculumId > 0)
            {
                JalleRenLogManager.DefaultLogger.Info($"创建课程成功：{curriculumId}");

                // 创建成功后，重新加载
                await GetCourseAsync().ConfigureAwait(false);
                success?.Invoke();
            }

            return curriculumId;
        }

        /// <summary>
        /// 结束课程
        /// </summary>
        /// <param name="id">课程Id</param>
        public async Task EndCurriculumAsync(int id, Action success = null)
        {
            await CurriculumApi.EndCurriculumAsync(id).ConfigureAwait(false);
            // Local state is cleared once the API call returns, whatever the server did; if the
            // call throws, nothing is cleared. `CurriculumId` is left as it was.
            currentCurriculum = null;
            IsCurriculumLoaded = false;
            success?.Invoke();
        }

        /// <summary>
        /// 删除课程
        /// </summary>
        /// <returns></returns>
        public async Task<bool> RemoveCurriculumAsync(Action successCallback = null)
        {
            bool data = await CurriculumApi.RemoveCurriculumAsync().ConfigureAwait(false);
            // Local state is cleared and the callback runs only when the server reports true.
            if (data)
            {
                currentCurriculum = null;
                IsCurriculumLoaded = false;
                successCallback?.Invoke();
            }
            return data;
        }

        /// <summary>
        /// 课程加载完毕
        /// </summary>
        public void CurriculumLoaded()
        {
            // The flag is set before the event fires, so handlers already see it as true.
            IsCurriculumLoaded = true;
            CurriculumLoadedAction?.Invoke();
        }

        /// <summary>
        /// 清除当前课程
        /// </summary>
        public void RemoveCurrentCurriculum()
        {
            // Only the curriculum is cleared; `IsCurriculumLoaded` and `CurriculumId` keep their
            // values, and the next `CurrentCurriculum` read starts a reload.
            currentCurriculum = null;
        }

        public event PropertyChangedEventHandler PropertyChanged = (d, e) => { };

        /// <summary>
        /// 保存课程到班级（用于购买的课程）
        /// </summary>
        /// <param name="name"></param>
        /// <param name="curriculumId"></param>
        /// <param name="subjectId"></param>
        /// <returns></returns>
        public async Task<bool> SaveCurriculumAsync(string name, int curriculumId, int subjectId)
        {
            // Passes straight through to the API and changes no local state.
            return await CurriculumApi.SaveCurriculumAsync(name, curriculumId, subjectId).ConfigureAwait(false);
        }

        public async Task CheckCurriculumClientIdAsync(Action success = null)
        {
            string clientId = JalleRenConfiguration.GetDeviceGUID();
            // Nothing happens when there is no curriculum or its `ClientId` is empty. On a
            // mismatch, the API end call does not clear `currentCurriculum`, so the old
            // curriculum's class and subject are still available to build the new one.
            // `CreateCurriculumAsync` then stamps this device's GUID and reloads.
            if (!string.IsNullOrEmpty(CurrentCurriculum?.ClientId))
            {
                if (CurrentCurriculum?.ClientId != clientId)
                {
                    JalleRenLogManager.DefaultLogger.Info("ClientId不一致，结束当前课程，并创建新的课程");
                    await CurriculumApi.EndCurriculumAsync(CurriculumId).ConfigureAwait(false);
                    CurriculumDto curriculumDto = new CurriculumDto(CurrentCurriculum.ClassId, CurrentCurriculum.SubjectId);
                    await CreateCurriculumAsync(curriculumDto, success).ConfigureAwait(false);
                }
            }
        }
    }
}
