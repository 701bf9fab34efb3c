/*
 * Wraps CurriculumService.Inst for the rest of the app and exposes the current curriculum only
 * outside lecture mode. Its id and display name fall back to 0 and an empty string when none
 * exists, and IsTeaching also needs the teaching process to report that it is running over IPC.
 * Creating, fetching, ending and removing courses are handed to the service, and
 * RemoveTeachingCourse clears the current course on the main window's UI thread.
 */
using System;
using System.Threading.Tasks;
using JalleRen.Core.Enums;
using JalleRen.Core.Helpers;
using JalleRen.Service.Manager;
using AlneTro.Core.Helpers;
using AlneTro.View;
using GalaSoft.MvvmLight.Messaging;

namespace AlneTro.Core
{
    public class CurriculumApi
    {
        public static CurriculumApi Inst { get; private set; } = new();

        /// <summary>
        /// 是否存在已创建的课程
        /// </summary>
        public bool IsExistTeachingCourse => CurriculumService.Inst.CurrentCurriculum != null && !App.IsLecture;

        /// <summary>
        /// 授课端是否处于授课中
        /// </summary>
        public bool IsTeaching => IsExistTeachingCourse && IPCHelper.TeachingIsRuning();

        public int GetCourseId()
        {
            // Lecture mode always yields 0, because IsExistTeachingCourse is false there.
            if (IsExistTeachingCourse) return CurriculumService.Inst.CurrentCurriculum.Id;
            return 0;
        }

        public string GetCourseName()
        {
            if (IsExistTeachingCourse)
            {
                var gradeName = CurriculumService.Inst.CurrentCurriculum.GradeName;
                var className = CurriculumService.Inst.CurrentCurriculum.ClassName;
                var catalogName = CurriculumService.Inst.CurrentCurriculum.CatalogName;
                // Example: grade "G", class "C" and catalog "X" give "GC  X", with two spaces
                // before the catalog.
                return gradeName + className + "  " + catalogName;
            }

            return string.Empty;
        }

        /// <summary>
        /// 获取当前所讲课程，并创建教室返回授课用的课程Id
        /// </summary>
        /// <returns></returns>
        public async Task<int> GetCourseAsync()
        {
            return await CurriculumService.Inst.GetCourseAsync(classroom =>
            {
                // The callback passed to the service broadcasts true on the RefreshData token
                // through the MVVM Light messenger, so listening views reload.
                Messenger.Default.Send(true, "RefreshData");
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// 本地创建课程
        /// </summary>
        /// <param name="dto"></param>
        /// <returns></returns>
        public async Task<int> CreateCurriculumAsync(JalleRen.Model.Curriculum.CurriculumDto dto)
        {
            return await CurriculumService.Inst.CreateCurriculumAsync(dto).ConfigureAwait(false);
        }

        /// <summary>
        /// 课程结束
        /// </summary>
        /// <returns></returns>
        public async Task EndCurriculumAsync()
        {
            // Throws if no curriculum is current, so callers must check IsExistTeachingCourse
            // first. The ended curriculum is dropped from memory.
            var id = CurriculumService.Inst.CurrentCurriculum.Id;
            await CurriculumService.Inst.EndCurriculumAsync(id, CurriculumService.Inst.RemoveCurrentCurriculum).ConfigureAwait(false);
        }

        /// <summary>
        /// 移除课程后更新UI课程信息
        /// </summary>
        /// <returns></returns>
        public async Task<bool> RemoveCurriculumAsync()
        {
            return await CurriculumService.Inst.RemoveCurriculumAsync().ConfigureAwait(false);
        }

        public void RemoveTeachingCourse()
        {
            // Invoke runs synchronously on the main window's dispatcher; when there is no main
            // window, nothing is removed.
            ApplicationHelper.GetCurrMainWindow()?.Dispatcher.Invoke(() =>
            {
                App.Log.Info("退出清除教师课程");
                CurriculumService.Inst.RemoveCurrentCurriculum();
                // IsExistInst is checked first, so Inst is read only when a marker window exists.
                if (MarkerWindow.IsExistInst) MarkerWindow.Inst.Close();
            });
        }
    }
}
