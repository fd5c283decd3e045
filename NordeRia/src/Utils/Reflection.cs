/*
 * Calls a parameterless instance method by name, public or not, and does nothing when no such
 * method exists.
 */
using System.Reflection;

namespace NordeRia.Utils
{
    /// <summary>
    /// 按名称调用方法
    /// </summary>
    public static class Reflection
    {
        /// <summary>
        /// 调用对象上无参数的同名方法（公有或非公有）；没有该方法时不做任何事
        /// </summary>
        public static void InvokeMethodByName(object target, string methodName)
        {
            // EmptyTypes restricts the lookup to the overload without parameters, so same-named
            // overloads that take arguments are ignored. A null target throws here.
            MethodInfo method = target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null);
            if (method != null)
            {
                method.Invoke(target, null);
            }
        }
    }
}
