using System.Collections.Generic;
using Caliburn.Micro;
using UnityEngine;

namespace Sydenor.Backend
{
    /// <summary>
    /// Builds the app's container: Initialize points IoC at it, lets the bootstrapper and then every
    /// added configurer register their services, starts the configurers in the order they were
    /// added, and hands the container to Quitting when the application quits.
    /// </summary>
    public abstract class UnityBootstrapperBase
    {
        private readonly List<ContainerConfigurerBase> configurers = new List<ContainerConfigurerBase>();
        private readonly SimpleContainer container = new SimpleContainer();

        public void Initialize()
        {
            IoC.GetInstance = container.GetInstance;

            Configure(container);

            foreach (var configurer in configurers)
                configurer.Start(container);

            Application.quitting += () => Quitting(container);
        }

        protected void AddConfigurer(ContainerConfigurerBase configurer)
        {
            configurers.Add(configurer);
        }

        public virtual void Configure(SimpleContainer container)
        {
            foreach (var configurer in configurers)
                configurer.Configure(container);
        }

        public virtual void Quitting(SimpleContainer container)
        {
            foreach (var configurer in configurers)
                configurer.Quitting(container);
        }
    }
}
