using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;

namespace Galdevia.Collaboration.Framework
{
    /// <summary>
    /// Hands out the components a part needs.
    /// </summary>
    public interface IComponentFactory
    {
        IComponentDispatcher Dispatcher { get; }
    }

    /// <summary>
    /// Finds the component that implements an interface.
    /// </summary>
    public interface IComponentDispatcher
    {
        T GetInterface<T>();
    }

    /// <summary>
    /// Sends an e-mail message with one attached file.
    /// </summary>
    public interface IEmailMessage
    {
        void Send(string recipient, string subject, string body, string attachmentPath);
    }

    /// <summary>
    /// Fills the [Import] members of parts from the components this assembly exports.
    /// </summary>
    public sealed class ComponentInjector
    {
        private static readonly Lazy<ComponentInjector> instance = new Lazy<ComponentInjector>(() => new ComponentInjector());

        private ComponentInjector()
        {
            Container = new CompositionContainer(new TypeCatalog(typeof(ComponentFactory), typeof(EmailMessage)));
        }

        public static ComponentInjector Instance
        {
            get { return instance.Value; }
        }

        internal CompositionContainer Container { get; private set; }

        /// <summary>
        /// Satisfies the imports of part; throws when an import has no export.
        /// </summary>
        public void Import(object part)
        {
            Container.SatisfyImportsOnce(part);
        }
    }

    /// <summary>
    /// The component factory exported to parts; interfaces are looked up in the injector's
    /// container.
    /// </summary>
    [Export(typeof(IComponentFactory))]
    public class ComponentFactory : IComponentFactory, IComponentDispatcher
    {
        public IComponentDispatcher Dispatcher
        {
            get { return this; }
        }

        public T GetInterface<T>()
        {
            return ComponentInjector.Instance.Container.GetExportedValue<T>();
        }
    }
}
