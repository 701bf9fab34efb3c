using System.Collections.Generic;
using Teaching.Model;

namespace Teaching.Testing.Service
{
    /// <summary>
    /// 初始化服务
    /// </summary>
    interface IInitService
    {
        /// <summary>
        /// 信息发布时初始化数据
        /// </summary>
        void InitTesting<T>(T t, List<StudentDto> students);
    }
}
