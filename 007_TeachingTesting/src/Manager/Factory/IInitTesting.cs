using System.Collections.Generic;
using Teaching.Model;

namespace Teaching.Testing.Manager.Factory
{
    /// <summary>
    /// 初始化习题单数据
    /// </summary>
    interface IInitTesting
    {
        /// <summary>
        /// 初始化习题单数据
        /// </summary>
        void InitTestingData<T>(T t, List<StudentDto> students);
    }
}
