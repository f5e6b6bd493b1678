using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Sydenor.Backend.Http.RequestManager.ValidationHandler.Status
{
    /// <summary>
    /// Validator wrapper for customized existing validators.
    /// </summary>
    public class CustomStatusValidator<T> : BaseStatusValidator
        where T: IHttpStatusValidator
    {
        private readonly T innerValidator;
        private readonly Func<T, HttpResponseMessage, CancellationToken, Task> customExecutionFnc;
        
        /// <summary>
        /// Creates wrapper validator.
        /// </summary>
        /// <param name="inner">Inner validator which will be temporary overriden.</param>
        /// <param name="customExecutionFnc">Custom logic of validator.</param>
        public CustomStatusValidator(T inner, Func<T, HttpResponseMessage, CancellationToken, Task> customExecutionFnc) : base(inner.Status, inner.Order)
        {
            this.innerValidator = inner;
            this.customExecutionFnc = customExecutionFnc;
        }
        
        /// <inheritdoc />
        public override Task InvokeValidationAsync(HttpResponseMessage response, CancellationToken ct = default) => this.customExecutionFnc(this.innerValidator, response, ct);
    }
}
