/*
 * Base dialog that takes the event aggregator and SignalR app state provider from IoC in its
 * constructor. It subscribes itself to UI-thread messages only when it implements IHandle.
 * CloseAnd unsubscribes before closing, then runs the action.
 */
using System;
using Caliburn.Micro;
using Sydenor.Backend.Network.SignalR.AppState;

namespace Sydenor.UI.UIToolkit.Common.Dialogs
{
    public abstract class UitkSignalDialog : UitkDialog
    {
        protected readonly ISignalRAppStateProvider appStateProvider;
        protected readonly IEventAggregator messenger;

        public UitkSignalDialog()
        {
            messenger = IoC.Get<IEventAggregator>();
            if (this is IHandle)
            {
                messenger?.SubscribeBeginOnUIThread(this);
            }

            appStateProvider = IoC.Get<ISignalRAppStateProvider>();
        }

        protected virtual void CloseAnd(Action action)
        {
            messenger?.Unsubscribe(this);
            Close();
            action?.Invoke();
        }        
    }
}
