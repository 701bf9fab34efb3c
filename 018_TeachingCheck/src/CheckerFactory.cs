/*
 * Builds Checkers by reflection. Each factory method scans the executing and calling assemblies
 * for classes carrying its marker attribute, creates one instance per match and passes them to a
 * Checker that uses the default logger.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Teaching.Check.Attributes;

namespace Teaching.Check
{
    public class CheckerFactory
    {
        public static Checker CreateJalleRenServerChecker()
        {
            return new Checker(GetCheckItems<JalleRenServerCheckItemAttribute>(new Assembly[]
            {
                Assembly.GetExecutingAssembly(),
                Assembly.GetCallingAssembly()
            }));
        }

        public static Checker CreateAlneTroChecker()
        {
            return new Checker(GetCheckItems<AlneTroCheckItemAttribute>(new Assembly[]
            {
                Assembly.GetExecutingAssembly(),
                Assembly.GetCallingAssembly()
            }));
        }

        private static List<ICheckable> GetCheckItems<T>(Assembly[] assemblies) where T : CheckItemAttribute
        {
            List<Type> types = new List<Type>();

            foreach (Assembly assembly in assemblies)
            {
                // GetTypes throws if any type in an assembly cannot be loaded.
                types.AddRange(assembly.GetTypes().Where(type => type.GetCustomAttribute<T>() != null));
            }

            List<ICheckable> checkItems = new List<ICheckable>();

            foreach (Type type in types)
            {
                // CreateInstance needs a public parameterless constructor; the cast throws if a
                // marked type does not implement ICheckable.
                checkItems.Add((ICheckable)type.Assembly.CreateInstance(type.FullName));
            }

            return checkItems;
        }
    }
}
