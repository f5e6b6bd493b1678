using System;

namespace Sydenor.Backend.Http.RequestManager.DelegationHandler
{
    /// <summary>
    /// Marks a class as a mocked response generator.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class MockedResponseGeneratorAttribute : Attribute
    {
        /// <summary>
        /// MockedResponseGeneratorAttribute constructor
        /// </summary>
        public MockedResponseGeneratorAttribute()
        {
        }
    }
}
