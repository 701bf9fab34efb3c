/*
 * Builds Checkers by scanning the executing assembly and the assembly that called the factory
 * method for classes marked with a given check attribute. Each marked class is then instantiated
 * through its parameterless constructor.
 */
using JalleRen.Check.Attributes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace JalleRen.Check
{
    public class CheckerFactory
    {
        public static Checker CreateJalleRenServerChecker()
        {
            // When the caller is this same assembly, both array entries are the same assembly, so
            // each marked type is found and created twice.
            return new Checker(GetCheckItems<JalleRenServerCheckItemAttribute>(new Assembly[] { Assembly.GetExecutingAssembly(), Assembly.GetCallingAssembly() }));
        }

        public static Checker CreateAlneTroChecker()
        {
            return new Checker(GetCheckItems<AlneTroCheckItemAttribute>(new Assembly[] { Assembly.GetExecutingAssembly(), Assembly.GetCallingAssembly() }));
        }

        private static List<ICheckable> GetCheckItems<T>(Assembly[] assemblies) where T : CheckItemAttribute
        {
            var typeList = new List<Type>();
            foreach (var assembly in assemblies)
            {
                typeList.AddRange(assembly.GetTypes().Where(type => type.GetCustomAttribute<T>() != null));
            }
            var checkItemList = new List<ICheckable>();
            foreach (var type in typeList)
            {
                // CreateInstance by full name needs a public parameterless constructor, and the
                // cast throws if a marked class does not implement ICheckable.
                checkItemList.Add((ICheckable)type.Assembly.CreateInstance(type.FullName));
            }
            return checkItemList;
        }
    }
}
