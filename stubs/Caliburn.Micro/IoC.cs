// Stand-in for Caliburn.Micro.IoC (Caliburn.Micro, whose served Core 5.x has another API): the
// static service locator; the start sets GetInstance to its container's resolver.
using System;

namespace Caliburn.Micro
{
    public static class IoC
    {
        public static Func<Type, string, object> GetInstance = (service, key) =>
            throw new InvalidOperationException("IoC is not initialized.");

        public static T Get<T>(string key = null) => (T)GetInstance(typeof(T), key);
    }
}
