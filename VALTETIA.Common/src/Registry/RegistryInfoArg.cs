using System;

namespace VALTETIA.Common.Registry
{
    /// <summary>
    /// A watched registry value before and after its change; null stands for no value.
    /// </summary>
    public class RegistryInfoArg : EventArgs
    {
        public RegistryInfoArg(object oldValue, object newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public object OldValue { get; private set; }

        public object NewValue { get; private set; }
    }
}
