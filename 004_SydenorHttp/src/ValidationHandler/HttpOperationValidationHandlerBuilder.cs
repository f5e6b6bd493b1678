/*
 * Collects status validators and, for a given response status code, builds a handler holding only
 * those that apply, sorted by Order. The list always starts with BasicResponseValidator (any
 * status, order 100). The With methods append more and return the builder for chaining, and
 * WithCustomization wraps one validator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Sydenor.Http.ValidationHandler.Status;

namespace Sydenor.Http.ValidationHandler;

public class HttpOperationValidationHandlerBuilder
{
    private readonly List<IHttpStatusValidator> validators;
    private bool validateOnSuccess;

    public HttpOperationValidationHandlerBuilder()
    {
        this.validators = [new BasicResponseValidator()];
        this.validateOnSuccess = false;
    }

    public HttpOperationValidationHandlerBuilder With(IHttpStatusValidator validator)
    {
        // Nothing prevents duplicates; adding the same kind twice makes it run twice.
        this.validators.Add(validator);
        return this;
    }

    public HttpOperationValidationHandlerBuilder WithAuthValidators()
    {
        return this.With(new UnauthorizedStatusValidator());
    }

    public HttpOperationValidationHandlerBuilder WithApiGatewayValidator()
    {
        return this.With(new ValidationErrorStatusValidator());
    }

    public HttpOperationValidationHandlerBuilder WithValidationOnSuccess()
    {
        this.validateOnSuccess = true;
        return this;
    }
    
    public HttpOperationValidationHandlerBuilder WithCustomization<T>(Func<T, HttpResponseMessage, CancellationToken, Task> customFnc) where T : IHttpStatusValidator
    {
        // Only the first T is wrapped, and if none is present the call does nothing. The wrapper
        // keeps T's Status and Order, so moving it to the end of the list does not change its
        // place after sorting.
        var targetInstance = this.validators.OfType<T>().FirstOrDefault();
        if (targetInstance == null)
        {
            return this;
        }
        
        this.validators.Remove(targetInstance);
        
        var customValidator = new CustomStatusValidator<T>(targetInstance, customFnc);
        this.validators.Add(customValidator);
            
        return this;
    }

    public IHttpOperationValidationHandler Build(HttpStatusCode code)
    {
        // Without WithValidationOnSuccess a 200 OK gets an empty handler. Other 2xx codes still go
        // through validation, where BasicResponseValidator returns early.
        if (this.validateOnSuccess || code != HttpStatusCode.OK)
        {
            // Example: for a 401 with auth validators the list is UnauthorizedStatusValidator
            // (order 0), then BasicResponseValidator (100). The first one throws, so the second
            // never runs. Build copies the list, so the builder can be reused.
            return new BasicApiGatewayOperationValidationHandler(
                this.validators
                    .Where(v => v.Status == null || v.Status == code)
                    .OrderBy(v => v.Order)
                    .ToList());
        }
        else
        {
            return new BasicApiGatewayOperationValidationHandler([]);
        }
    }
}
