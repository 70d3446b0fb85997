/*
 * Checks that ComponentInjector fills an [Import] property with the component factory, and that
 * the factory's dispatcher hands out an EmailMessage for IEmailMessage.
 */
using System.ComponentModel.Composition;
using Galdevia.Collaboration.Framework;
using Xunit;

namespace Collaboration.Tests
{
    public class FrameworkTests
    {
        private class Part
        {
            [Import]
            public IComponentFactory ComponentFactory { get; set; }
        }

        [Fact]
        public void InjectedFactoryHandsOutTheEmailComponent()
        {
            var part = new Part();

            ComponentInjector.Instance.Import(part);

            Assert.IsType<EmailMessage>(part.ComponentFactory.Dispatcher.GetInterface<IEmailMessage>());
        }
    }
}
