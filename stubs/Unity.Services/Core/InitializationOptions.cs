// Stand-in for Unity.Services.Core.InitializationOptions (Unity Gaming Services core): the options
// the services are initialized with, as key/value pairs.
using System.Collections.Generic;

namespace Unity.Services.Core
{
    public class InitializationOptions
    {
        internal Dictionary<string, object> Values { get; } = new Dictionary<string, object>();
    }
}
