/*
 * Shapes the engine tuning XML for XmlSerializer: each parameter element becomes one
 * ConfigDataParam holding its name and value attributes.
 */
namespace dorlanix.Config
{
    /// <summary>
    /// The engine tuning file (h323DTMFConfig.xml): named parameters.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("EngineConfiguration")]
    public class EngineConfiguration
    {
        /// <summary>
        /// Parameter elements sit directly under the root, with no wrapping element.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("parameter")]
        public ConfigDataParam[] parameter;
    }

    public class ConfigDataParam
    {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string name;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string value;
    }
}
