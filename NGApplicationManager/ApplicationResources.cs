using System;
using System.Xml;

namespace NGApplicationManager
{
    /// <summary>
    /// The program's settings file (Settings.xml beside the program).
    /// </summary>
    public class ApplicationResources
    {
        private readonly XmlDocument settings = new XmlDocument();

        internal ApplicationResources(string fileName)
        {
            settings.Load(fileName);
        }

        /// <summary>
        /// The text of the settings node the XPath selects, with environment variables expanded;
        /// null when there is no such node.
        /// </summary>
        public string GetSettingNode(string xpath)
        {
            XmlNode node = settings.SelectSingleNode(xpath);
            return node == null ? null : Environment.ExpandEnvironmentVariables(node.InnerText);
        }
    }
}
