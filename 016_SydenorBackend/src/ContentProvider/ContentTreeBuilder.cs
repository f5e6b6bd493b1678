/*
 * Builds a content container tree by fetching a container through the injected delegate and then
 * filling in its composite children. Children that have no containers yet are loaded only when
 * forceLoad is set or the child is marked Preload. Children that already have containers are
 * walked recursively. A failed child load marks that child as faulted instead of failing the whole
 * tree. Other exceptions are wrapped into FailedToLoadContentException, except unsupported-address
 * and cancellation errors, which are logged and rethrown unchanged.
 */
using SoldeTia.Bff.Client.Model.Exceptions;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.ContentProvider.Exceptions;
using Sydenor.Backend.Settings;
using PeldaRia.Logging;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Sydenor.Backend.ContentProvider
{
	internal sealed class ContentTreeBuilder
	{
		private static readonly NLog.ILogger Log = SydenorLogger.GetLogger();

		/// <summary>
		/// Debug logging needs both the app's content-provider debug flag and the logger's debug
		/// level.
		/// </summary>
		private static bool DebugLog => AppConfig.Debug.DebugContentProviders && Log.IsDebugEnabled;

		private readonly Func<IAddressable, bool, CancellationToken, Task<IContentContainer>> fetchContainer;

		private readonly IContentProvider owner;

		public ContentTreeBuilder(IContentProvider owner, Func<IAddressable, bool, CancellationToken, Task<IContentContainer>> fetchContainer)
		{
			this.owner = owner;
			this.fetchContainer = fetchContainer;
		}

		public async Task<IContentContainer> BuildAsync(IAddressable address, bool forceLoad = false, CancellationToken ct = default(CancellationToken))
		{
			try
			{
				IContentContainer container = await fetchContainer(address, forceLoad, ct);
				ct.ThrowIfCancellationRequested();
				// A null container is turned into an exception here, which the general catch below
				// then wraps into FailedToLoadContentException.
				if (container == null)
				{
					throw new InvalidOperationException("Provider returned null during content request which is not allowed! The provider has to throw an exception instead. " + $"Provider: {owner?.GetType().Name}, Address: {address}");
				}
				if (container is ICompositeContentContainer compositeContainer)
				{
					await BuildComposite(compositeContainer, forceLoad);
					ct.ThrowIfCancellationRequested();
					container = compositeContainer;
				}
				return container;
			}
			catch (ContentAddressNotSupportedException ex)
			{
				if (DebugLog)
				{
					Log.Debug(ex, "Content container cannot be built! Addr: {Addr}, ex: {Message}", address, ex.Message);
				}
				throw;
			}
			catch (OperationCanceledException ex)
			{
				if (DebugLog)
				{
					Log.Debug(ex, "Get content operation cancelled! [Addr: {Addr}]", address);
				}
				throw;
			}
			catch (Exception ex)
			{
				// Wraps every other failure, including the null-container and non-composite-child
				// errors, and adds the provider name, the address and any API error details to the
				// message.
				throw new FailedToLoadContentException(owner, address, "Content container data load has failed!\nProvider: " + owner?.GetType().Name + $"\nAddress: {address}\n" + ExtractExceptionMessage(ex), ex);
			}
		}

		private async Task BuildComposite(ICompositeContentContainer parent, bool forceLoad)
		{
			ICompositeContentContainer loadedChild;
			foreach (IContentContainer container in parent.Containers ?? new List<IContentContainer>())
			{
				if (!(container is ICompositeContentContainer compositeChild))
				{
					continue;
				}
				if (!compositeChild.ContainersSet)
				{
					// Children that are neither forced nor preloaded stay unloaded and keep
					// ContainersSet false.
					if (!forceLoad && !compositeChild.Preload)
					{
						continue;
					}
					try
					{
						// The child is loaded with forceLoad true and no cancellation token, so
						// all of its own composite descendants are loaded as well, whatever their
						// Preload flag.
						loadedChild = await BuildAsync(compositeChild.Address, forceLoad: true) as ICompositeContentContainer;
						if (loadedChild == null)
						{
							// This is not FailedToLoadContentException, so it is not caught below.
							// It escapes to the outer BuildAsync and fails the parent's whole
							// build.
							throw new ArgumentException($"The container has to be composite container! Addr: {compositeChild.Address}");
						}
						compositeChild.SetContainers(loadedChild.Containers);
					}
					catch (FailedToLoadContentException e)
					{
						// Records the failure on this child only, and the loop goes on to its
						// siblings.
						compositeChild.SetAsFaulted(e);
					}
				}
				else
				{
					await BuildComposite(compositeChild, forceLoad);
				}
			}
		}

		private static string ExtractExceptionMessage(Exception ex)
		{
			// API errors contribute their code, message and trace id only when the code and
			// message are both present; any other exception contributes just its message.
			if (ex is BffApiErrorException apiError && apiError.Error != null && apiError.Error.Code != null && apiError.Error.Message != null)
			{
				return "Code: " + apiError.Error.Code + ", Err: " + apiError.Error.Message + ", TraceId: " + apiError.Error.TraceId;
			}
			return "Err: " + ex.Message;
		}
	}
}
