/*
 * Builds the registry of function names once, in the static constructor, by reflecting over the
 * executing assembly for types marked with FunctionAttribute and creating each one through its
 * parameterless constructor. Name lookups are exact and case-sensitive.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace JalleRen.FuncDraw
{
    internal static class FunctionManager
    {
        static FunctionManager()
        {
            var list = new List<FunctionBase>();
            var types = Assembly.GetExecutingAssembly().GetTypes().Where(temp => temp.GetCustomAttribute<FunctionAttribute>() != null);
            foreach (var type in types)
            {
                var opt = (FunctionBase)type.Assembly.CreateInstance(type.FullName);
                list.Add(opt);
            }
            MathFunctions = list;
        }

        public static IReadOnlyCollection<FunctionBase> MathFunctions { get; }

        internal static bool IsMathFunctionName(string functionName)
        {
            return MathFunctions.Any(temp => temp.FunctionName == functionName);
        }

        public static FunctionExpressionBase BuildFunctionExpression(string functionName)
        {
            // If two registered types share a name, the first in the order GetTypes returned wins.
            // Null signals an unknown name, which the parser avoids by checking IsMathFunctionName
            // first.
            var opt = MathFunctions.FirstOrDefault(temp => temp.FunctionName == functionName);
            if (opt == null)
            {
                return null;
            }
            return opt.BuildFunctionExpression();
        }
    }
}
