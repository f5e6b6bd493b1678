using Caliburn.Micro;

namespace Sydenor.Backend
{
    /// <summary>
    /// One group of the app's registrations, added to the bootstrapper: Configure registers the
    /// services, Start runs once every configurer has registered, Quitting releases them when the
    /// application quits.
    /// </summary>
    public abstract class ContainerConfigurerBase
    {
        public abstract void Configure(SimpleContainer container);

        public virtual void Start(SimpleContainer container)
        {
        }

        public virtual void Quitting(SimpleContainer container)
        {
        }
    }
}
