/*
 * Base for screen addresses: a one-component content address tagged with a ScreenType. One
 * constructor builds an absolute address from the screen's path, and the other wraps an existing
 * address, keeping its first component, parameters and type.
 */
using System;
using System.Linq;
using SoldeTia.Bff.Model.Content;
using JetBrains.Annotations;

namespace Sydenor.Backend.ContentProvider
{
    public abstract class BaseScreenAddress : ContentContainerAddress, IScreenAddress
    {
        protected BaseScreenAddress(ScreenType screen, [CanBeNull] AddressParameters parameters)
            : base(screen.ToPath(), parameters, AddressType.AbsoluteAddress)
        {
            this.ScreenType = screen;
        }

        /// <summary>
        /// The base call runs before the checks, so an address with no components already fails in
        /// First(). ScreenType is taken as given and not matched against the path.
        /// </summary>
        protected BaseScreenAddress(IAddressable address, ScreenType screenType)
            : base(address.Components.First(), address.Parameters, address.Type)
        {
            this.ScreenType = screenType;

            if (address is IScreenAddress)
            {
                return;
            }

            // Addresses that are not already screen addresses must have exactly one component.
            if (address.Components.Count != 1)
            {
                throw new ArgumentException($"Address has to be root address (screen address) [Path: {address.Path}]");
            }
        }

        public ScreenType ScreenType { get; }

        public override string ToString()
        {
            return "Screen Address - " + base.ToString();
        }
    }
}
