using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace Sydenor.Tests.SydenorUI
{
    /// <summary>
    /// A do-nothing implementation of a service interface the code under test only passes by:
    /// each member answers what the test gives for its name, else a default (a completed task,
    /// another such fake for an interface).
    /// </summary>
    public class Fake : DispatchProxy
    {
        private Dictionary<string, Func<object[], object>> answers = new Dictionary<string, Func<object[], object>>();

        public static T Of<T>(params (string member, Func<object[], object> answer)[] answers) where T : class =>
            (T)Of(typeof(T), answers);

        public static object Of(Type type, params (string member, Func<object[], object> answer)[] answers)
        {
            var proxy = (Fake)DispatchProxy.Create(type, typeof(Fake));
            proxy.answers = answers.ToDictionary(a => a.member, a => a.answer);
            return proxy;
        }

        protected override object Invoke(MethodInfo method, object[] args) =>
            answers.TryGetValue(method.Name, out var answer) ? answer(args) : Default(method.ReturnType);

        private static object Default(Type type)
        {
            if (type == typeof(void) || type == typeof(string))
                return null;
            if (type == typeof(Task))
                return Task.CompletedTask;
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Task<>))
            {
                var result = type.GetGenericArguments()[0];
                return typeof(Task).GetMethod(nameof(Task.FromResult)).MakeGenericMethod(result).Invoke(null, new[] { Default(result) });
            }
            if (type.IsInterface && !type.IsGenericType)
                return Of(type);
            return type.IsValueType ? Activator.CreateInstance(type) : null;
        }
    }
}
