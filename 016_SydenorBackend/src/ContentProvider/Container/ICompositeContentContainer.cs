/*
 * Contract of a container that holds child containers, together with their load state and fault
 * state.
 */
using PeldaRia.Utils;
using System;
using System.Collections.Generic;

namespace Sydenor.Backend.ContentProvider.Container
{
    public interface ICompositeContentContainer : IContentContainer
    {
        IReadOnlyList<IContentContainer> Containers { get; }
        ContentContainerMetaData MetaData { get; }
        bool IsFaulted { get; }
        Exception FaultException { get; }
        /// <summary>
        /// Default member, reachable only through this interface; it is true whenever the list
        /// exists, even when empty, unlike IsEmpty.
        /// </summary>
        bool ContainersSet => Containers != null;
        bool Preload { get; }
        bool CanLoadMore { get; }
        bool IsEmpty { get; }
        void SetContainers(IEnumerable<IContentContainer> newContainers);
        void AddContainers(IEnumerable<IContentContainer> additionalContainers);
        void SetAsFaulted(Exception e);
        void DisableLoadMore();
    }
}
