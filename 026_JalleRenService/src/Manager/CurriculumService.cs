/*
 * Keeps one process-wide record of the classroom's current curriculum and wraps the server
 * curriculum API around it. GetCourseAsync is the one method that fills the cached curriculum and
 * CurriculumId. Creating a curriculum reloads through it, removing one clears it, and ending one
 * only clears the loaded flag. CheckCurriculumClientIdAsync compares the curriculum's ClientId
 * with this device's GUID. When they differ, it ends the curriculum on the server and recreates it
 * with the same class, subject, textbook and catalog, stamped with this device.
 */
using JalleRen.ApiHub;
using JalleRen.Core.Configuration;
using JalleRen.Core.Exceptions;
using JalleRen.Core.Util;
using JalleRen.Model.Curriculum;
using JalleRen.Logger;
using System;
using System.ComponentModel;
using System.Threading.Tasks;

namespace JalleRen.Service.Manager
{
    public class CurriculumService
    {
        #region Fields

        /// <summary>
        /// Mirrors the server id of the curriculum GetCourseAsync last loaded; clearing the
        /// curriculum does not reset it.
        /// </summary>
        private int curriculumId;
        private Curriculum currentCurriculum;

        #endregion Fields

        #region Private Constructors

        private CurriculumService() { }

        #endregion Private Constructors

        #region Public Events

        /// <summary>
        /// Raised by CurriculumLoaded after IsCurriculumLoaded has been set.
        /// </summary>
        public event Action CurriculumLoadedAction;

        /// <summary>
        /// Starts with an empty handler so the CurriculumId setter can raise it without a null
        /// check.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = (d, e) => { };

        #endregion Public Events

        #region Properties
        /// <summary>
        /// Resolved through the factory on each access rather than stored in a field.
        /// </summary>
        private static CurriculumApi CurriculumApi => ApiClientFactory.BuildApiClient(ClientType.Jalleren).Default.CurriculumApi;
        public int CurriculumId
        {
            get { return curriculumId; }
            set
            {
                // Raises PropertyChanged only on a real change, so reloading the same curriculum
                // id is silent.
                if (curriculumId != value)
                {
                    curriculumId = value;
                    PropertyChanged(this, new PropertyChangedEventArgs("CurriculumId"));
                }
            }
        }

        public Curriculum CurrentCurriculum
        {
            get
            {
                // When nothing is cached, this starts GetCourseAsync without awaiting it and
                // returns null now. A later read sees the result once the request has completed.
                if (currentCurriculum == null)
                {
                    GetCourseAsync().ConfigureAwait(false);
                }
                return currentCurriculum;
            }
        }

        public static CurriculumService Inst { get; private set; }

        public bool IsCurriculumLoaded { get; set; }

        public bool IsExistTeachingCourse => currentCurriculum != null;

        #endregion Properties

        #region Constructors

        static CurriculumService()
        {
            // The static constructor creates the only instance, because the instance constructor
            // is private.
            Inst = new CurriculumService();
        }

        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// 获取当前的课程
        /// </summary>
        /// <param name="success"></param>
        /// <returns></returns>
        public async Task<int> GetCourseAsync(Action<Classroom> success = null)
        {
            var clasz = await CurriculumApi.GetClassroomAsync().ConfigureAwait(false);
            // With no classroom, the cache is cleared, -1 is returned and the callback is skipped;
            // CurriculumId keeps its old value.
            if (clasz == null)
            {
                currentCurriculum = null;
                return -1;
            }

            currentCurriculum = clasz.Curriculum;
            // Set after currentCurriculum, so PropertyChanged listeners already see the new
            // curriculum.
            CurriculumId = currentCurriculum.Id;
            success?.Invoke(clasz);
            return currentCurriculum.Id;
        }

        /// <summary>
        /// 创建课程
        /// </summary>
        /// <param name="dto"></param>
        /// <returns></returns>
        public async Task<int> CreateCurriculumAsync(CurriculumDto dto, Action success = null)
        {
            // The device GUID is written into the dto so the new curriculum carries this machine's
            // id, which CheckCurriculumClientIdAsync compares against later.
            dto.ClientId = JalleRenConfiguration.GetDeviceGUID();

            var curriculumId = await CurriculumApi.CreateCurriculumAsync(dto).ConfigureAwait(false);
            JalleRenLogManager.DefaultLogger.Info($"创建课程结束：{curriculumId}");
            // Only a positive id counts as created. The local cache is then refreshed before the
            // callback runs, so the callback sees the new curriculum. A zero or negative id is
            // returned without a reload.
            if (curriculumId > 0)
            {
                JalleRenLogManager.DefaultLogger.Info($"创建课程成功：{curriculumId}");
                await GetCourseAsync().ConfigureAwait(false);
                success?.Invoke();
            }

            return curriculumId;
        }

        /// <summary>
        /// 结束当前课程
        /// </summary>
        /// <returns></returns>
        public async Task EndCurriculumAsync(int id, Action success = null)
        {
            await CurriculumApi.EndCurriculumAsync(id).ConfigureAwait(false);
            // Leaves currentCurriculum in place; only RemoveCurriculumAsync and
            // RemoveCurrentCurriculum clear it.
            IsCurriculumLoaded = false;
            success?.Invoke();
        }

        /// <summary>
        /// 删除课程信息
        /// </summary>
        /// <returns></returns>
        public async Task<bool> RemoveCurriculumAsync(Action successCallback = null)
        {
            var success = await CurriculumApi.RemoveCurriculumAsync().ConfigureAwait(false);
            if (success)
            {
                currentCurriculum = null;
                IsCurriculumLoaded = false;
                successCallback?.Invoke();
            }

            return success;
        }

        public void CurriculumLoaded()
        {
            IsCurriculumLoaded = true;
            CurriculumLoadedAction?.Invoke();
        }
        
        /// <summary>
        /// 删除本地内存的班级课程数据
        /// </summary>
        public void RemoveCurrentCurriculum()
        {
            currentCurriculum = null;
        }

        /// <summary>
        /// 保存课程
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
            return await CurriculumApi.SaveCurriculumAsync(name, curriculumId, subjectId, textbookVersionId, textbookId, catalogId).ConfigureAwait(false);
        }

        #endregion Public Methods

        #region Private Methods
        /// <summary>
        /// 检查本地课程对应设备唯一标识符与当前本机的硬件的唯一标识符是否一致。
        /// 若不一致，则结束当前课程，并创建新的课程
        /// </summary>
        public async Task CheckCurriculumClientIdAsync(Action success = null)
        {
            //获取当前正在运行的课程调用课程的ClientId
            var deviceSign = JalleRenConfiguration.GetDeviceGUID();
            // If nothing is cached, reading CurrentCurriculum starts a background load and yields
            // null, so this call does nothing. A curriculum with an empty ClientId is also left
            // alone.
            if (!string.IsNullOrEmpty(CurrentCurriculum?.ClientId))
            {
                if (CurrentCurriculum?.ClientId != deviceSign)
                {
                    JalleRenLogManager.DefaultLogger.Info("ClientId不一致，结束当前课程，并创建新的课程");
                    // Ends the server curriculum by the id recorded at load time; the replacement
                    // is then built from the still-cached fields.
                    await CurriculumApi.EndCurriculumAsync(CurriculumId).ConfigureAwait(false);

                    //创建课程
                    var data = new CurriculumDto(CurrentCurriculum.ClassId, CurrentCurriculum.SubjectId, CurrentCurriculum.TextbookVersionId, CurrentCurriculum.TextbookId, CurrentCurriculum.CatalogId, CurrentCurriculum.CatalogPath, CurrentCurriculum.CatalogName);
                    // CreateCurriculumAsync stamps the new dto with this device's GUID and
                    // reloads, so a following check finds matching ids.
                    await CreateCurriculumAsync(data, success).ConfigureAwait(false);
                }
            }
        }
        #endregion Private Methods
    }
}
