/*
 * For each pair of types F and T, compiles one expression-tree delegate on first use and reuses it
 * for every Copy call. The delegate creates a T and sets each writable T property from the F
 * property of the same name.
 */
using BaseCore.Enum;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace BaseCore.Util
{
    /// <summary>
    /// 用表达式树,由F转换成T,无序逐个转换.F,T类型不同,属性相同可转换
    /// </summary>
    /// <typeparam name="F"></typeparam>
    /// <typeparam name="T"></typeparam>
    public static class ObjectTranUtil<F, T>
    {
        /// <summary>
        /// 转换函数缓存
        /// </summary>
        static readonly Func<F, T> cache = GetFunc();

        /// <summary>
        /// 根据F类型生成func表达式
        /// </summary>
        /// <returns></returns>
        static Func<F, T> GetFunc()
        {
            ParameterExpression parameterExpression = Expression.Parameter(typeof(F), "p");
            List<MemberBinding> memberBindingList = new List<MemberBinding>();
            foreach (var item in typeof(T).GetProperties())
            {
                if (!item.CanWrite)    //只读的属性就忽略
                    continue;
                // F must have a property with each writable T property's name and an assignable
                // type. Otherwise building the expression throws during type initialization, and
                // Copy fails with TypeInitializationException.
                MemberExpression property = Expression.Property(parameterExpression, typeof(F).GetProperty(item.Name));
                MemberBinding memberBinding = Expression.Bind(item, property);
                memberBindingList.Add(memberBinding);
            }

            // Expression.New needs a public parameterless constructor on T.
            MemberInitExpression memberInitExpression = Expression.MemberInit(Expression.New(typeof(T)), memberBindingList.ToArray());
            Expression<Func<F, T>> lambda = Expression.Lambda<Func<F, T>>(memberInitExpression, new ParameterExpression[] { parameterExpression });

            return lambda.Compile();
        }

        /// <summary>
        /// T copyT = ObjectTranUtil&lt;T, T&gt;.Copy(t);
        /// </summary>
        /// <param name="tIn"></param>
        /// <returns></returns>
        public static T Copy(F tIn)
        {
            // The copy is shallow: reference-typed properties point at the same objects as in tIn.
            // A null tIn throws NullReferenceException.
            return cache(tIn);
        }
    }
}
