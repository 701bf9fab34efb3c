using System;
using System.Reflection;
using System.Runtime.Serialization;

namespace Mivevo.Core.Attributes.Caching
{
    /// <summary>
    ///  Custom binding class to handle deserialization issue
    /// </summary>
    /// <remarks>
    /// 针对反序列化问题的处理
    /// </remarks>
    public sealed class ObjectBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            // The assembly name stored with the data is ignored. Types resolve only against the
            // executing assembly, and a type that is not there gives null.
            assemblyName = Assembly.GetExecutingAssembly().FullName;
            return Type.GetType($"{typeName}, {assemblyName}");
        }
    }
}
