/*
 * Contract for editing data of type T by passing delegates that receive it.
 */
using System;

namespace Sydenor.Backend.Storage
{
    public interface IDataEditable<T>
    {
        void Save(Action<T> dataActions);
        void SaveIf(Func<T, bool> dataActionsFunc);
    }
}
