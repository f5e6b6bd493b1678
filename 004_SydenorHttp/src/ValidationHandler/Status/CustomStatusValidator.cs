/*
 * Wraps an existing validator so that a caller-supplied function runs in its place. Status and
 * Order are copied from the wrapped validator, so filtering and sorting stay the same.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Sydenor.Http.ValidationHandler.Status;

public class CustomStatusValidator<T> : BaseStatusValidator where T : IHttpStatusValidator
{
    private readonly T innerValidator;
    private readonly Func<T, HttpResponseMessage, CancellationToken, Task> customExecutionFnc;

    public CustomStatusValidator(
        T inner,
        Func<T, HttpResponseMessage, CancellationToken, Task> customExecutionFnc) : base(inner.Status, inner.Order)
    {
        this.innerValidator = inner;
        this.customExecutionFnc = customExecutionFnc;
    }

    public override Task InvokeValidationAsync(HttpResponseMessage response, CancellationToken ct = default)
    {
        // The function receives the inner validator, so it can call that validator's own check or
        // skip it.
        return customExecutionFnc(this.innerValidator, response, ct);
    }
}
