/*
 * Copies an F into a new T by setting each writable property of T from F's property of the same
 * name. The copier is an expression tree compiled once per F/T pair in the static initializer, and
 * Copy just calls the cached delegate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace JalleRen.Core.Util;

public static class ObjectTranUtil<F, T>
{
    private static readonly Func<F, T> cache = GetFunc();

    private static Func<F, T> GetFunc()
    {
        ParameterExpression parameterExpression = Expression.Parameter(typeof(F), "p");
        List<MemberBinding> memberBindingList = new List<MemberBinding>();
        foreach (var item in typeof(T).GetProperties())
        {
            if (!item.CanWrite)
                continue;
            // F must have a property of that name whose type can be assigned to T's. If not, the
            // static initializer fails and the first use throws TypeInitializationException.
            MemberExpression property = Expression.Property(parameterExpression, typeof(F).GetProperty(item.Name));
            MemberBinding memberBinding = Expression.Bind(item, property);
            memberBindingList.Add(memberBinding);
        }

        MemberInitExpression memberInitExpression = Expression.MemberInit(Expression.New(typeof(T)), memberBindingList.ToArray());
        Expression<Func<F, T>> lambda = Expression.Lambda<Func<F, T>>(memberInitExpression, new ParameterExpression[]
        {
            parameterExpression
        });
        return lambda.Compile();
    }

    public static T Copy(F tIn)
    {
        // The copy is shallow, so objects in reference-typed properties are shared by both
        // instances.
        return cache(tIn);
    }
}
