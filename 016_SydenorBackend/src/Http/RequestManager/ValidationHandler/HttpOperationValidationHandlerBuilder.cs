using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Sydenor.Backend.Http.RequestManager.ValidationHandler.Status;

namespace Sydenor.Backend.Http.RequestManager.ValidationHandler
{
	/// <summary>
	/// Helper class for creating basic validators.
	/// </summary>
	public class HttpOperationValidationHandlerBuilder
	{
		private readonly List<IHttpStatusValidator> validators;
		private bool validateOnSuccess;
		
		/// <summary>
		/// Creates <see cref="HttpOperationValidationHandlerBuilder"/>.
		/// </summary>
		public HttpOperationValidationHandlerBuilder()
		{
			// BasicResponseValidator is always present, applies to every status and has order 100.
			// Validators that target a status with a lower order run before it.
			this.validators = new List<IHttpStatusValidator>()
			{
				new BasicResponseValidator(),
			};
			this.validateOnSuccess = false;
		}

		/// <summary>
		/// Add custom validator.
		/// </summary>
		/// <param name="validator">Validator</param>
		/// <returns>Self</returns>
		public HttpOperationValidationHandlerBuilder With(IHttpStatusValidator validator)
		{
			this.validators.Add(validator);
			return this;
		}

		/// <summary>
		/// Adds validator for <see cref="HttpStatusCode.Unauthorized"/>.
		/// </summary>
		/// <returns>Self</returns>
		public HttpOperationValidationHandlerBuilder WithAuthValidators()
		{
			return this.With(new UnauthorizedStatusValidator());
		}

		/// <summary>
		/// Adds validator for status 422 (ApiGateway validation error).
		/// </summary>
		/// <returns>Self</returns>
		public HttpOperationValidationHandlerBuilder WithApiGatewayValidator()
		{
			return this.With(new ValidationErrorStatusValidator());
		}
		
		/// <summary>
		/// With validation on <see cref="HttpStatusCode.OK"/> status.
		/// </summary>
		/// <returns>Self</returns>
		public HttpOperationValidationHandlerBuilder WithValidationOnSuccess()
		{
			this.validateOnSuccess = true;
			return this;
		}
		
		/// <summary>
		/// Adds one validator and customization of validation.
		/// </summary>
		/// <param name="customFnc"> New logic for validation</param>
		/// <typeparam name="T">Type of customized validator</typeparam>
		/// <returns>Self</returns>
		public HttpOperationValidationHandlerBuilder WithCustomization<T>(Func<T, HttpResponseMessage, CancellationToken, Task> customFnc)
		where T: IHttpStatusValidator
		{
			// Only the first validator of type T is wrapped. When none is registered, the
			// customization is silently ignored.
			var inner = this.validators.OfType<T>().FirstOrDefault();
			if (inner is null)
			{
				return this;
			}

			this.validators.Remove(inner);
            // The wrapper keeps the inner validator's Status and Order, so its place in the Build
            // ordering does not change.
            this.validators.Add(new CustomStatusValidator<T>(inner, customFnc));
			return this;
		}

		/// <summary>
		/// Create validation handler.
		/// </summary>
		/// <param name="code">status code of http response for which use validation handler</param>
		/// <returns>Validation handler</returns>
		public IHttpOperationValidationHandler Build(HttpStatusCode code)
		{
			// A 200 response gets an empty validator list unless WithValidationOnSuccess was
			// called. Any other code keeps only validators whose Status is null or equal to it,
			// sorted by ascending Order. For example, 401 runs the unauthorized validator (0) and
			// then the basic one (100).
			if (this.validateOnSuccess || code != HttpStatusCode.OK)
			{
				return new BasicApiGatewayOperationValidationHandler(
					this.validators.Where(v => v.Status == null || v.Status == code).OrderBy(v => v.Order)
						.ToList());
			}

			// Here no validation is done for the OK status.
			return new BasicApiGatewayOperationValidationHandler(new List<IHttpStatusValidator>());
		}
	}
}
