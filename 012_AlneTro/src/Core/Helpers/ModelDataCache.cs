/*
 * Process-wide singleton, created in the static constructor, that holds the create-lesson input so
 * the creation window can restore entered values when the user steps back.
 */
using AlneTro.Model.CreateCurricum;
using AlneTro.View.CreateCurriculumWindows;

namespace AlneTro.Core.Helpers
{
    public  class ModelDataCache
    {
        public static  ModelDataCache  Inst;

        /// <summary>
        /// 创建授课 输入参数的缓存，用于在创建授课窗口中控制上一步操作时缓存已经设置的数据
        /// </summary>
        public CreateCurricumInputModel CreateCurricumInput;

        static  ModelDataCache ()
        {
            Inst = new ModelDataCache();
        }

    }
}
