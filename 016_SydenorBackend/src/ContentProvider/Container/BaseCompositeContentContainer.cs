/*
 * Holds an ordered list of child containers plus an address, metadata, a preload flag, a load-more
 * flag and an optional fault. Children are filled once, by the constructor or by SetContainers,
 * and after that they only grow through AddContainers. DisableLoadMore and SetAsFaulted record the
 * end of loading or its failure.
 */
using PeldaRia.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sydenor.Backend.ContentProvider.Container
{
    public abstract class BaseCompositeContentContainer : ICompositeContentContainer
    {
        public IAddressable Address { get; }

        public IReadOnlyList<IContentContainer> Containers => containers;

        /// <summary>
        /// Keeps the caller's list object itself, so AddContainers appends to the very list that
        /// was passed to the constructor.
        /// </summary>
        private List<IContentContainer> containers;
        public ContentContainerMetaData MetaData { get; }

        public bool IsFaulted => FaultException != null;
        public Exception FaultException { get; private set; }

        public bool Preload { get; }
        public bool CanLoadMore { get; private set; }

        public bool IsEmpty => containers.IsNullOrEmpty();

        protected BaseCompositeContentContainer(IAddressable address, List<IContentContainer> containers, ContentContainerMetaData metaData, bool preload, bool canLoadMore)
        {
            Address = address;
            // Null metadata falls back to a fresh Default, so MetaData and PresentationStyle below
            // are never null.
            MetaData = metaData ?? ContentContainerMetaData.Default;
            Preload = preload;
            CanLoadMore = canLoadMore;

            this.containers = containers;
        }

        public virtual void SetContainers(IEnumerable<IContentContainer> newContainers)
        {
            // Allowed only while the IsNullOrEmpty check reports no children; a second fill
            // throws.
            if (Containers.IsNullOrEmpty() == false)
            {
                throw new InvalidOperationException("The containers cannot be set since once initialized.");
            }

            this.containers = newContainers.ToList();
        }

        public void AddContainers(IEnumerable<IContentContainer> additionalContainers)
        {
            if (containers.IsNullOrEmpty())
            {
                // On the first fill this goes through the virtual SetContainers, which copies the
                // input into a new list.
                SetContainers(additionalContainers);
                return;
            }
            
            containers.AddRange(additionalContainers);
        }
        public void SetAsFaulted(Exception e)
        {
            // Passing null clears the fault, since IsFaulted only tests this field.
            FaultException = e;
        }

        public void DisableLoadMore()
        {
            CanLoadMore = false;
        }

        /// <summary>
        /// The tile size the container's metadata asks for.
        /// </summary>
        public TileSizeType PresentationStyle => MetaData.PresentationStyle;
    }
}
