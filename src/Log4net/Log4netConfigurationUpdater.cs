/*
 * Rewrites one attribute on every node of a log4net XML file that matches a config item's XPath,
 * then saves the file in place. A failure to load the file propagates to the caller, while XPath,
 * edit and save failures are only logged.
 */
using System;
using System.Xml;
using System.Xml.XPath;

namespace Utilities.Log4net
{
    public class Log4netConfigurationUpdater
    {
        private static readonly log4net.ILog LOG = log4net.LogManager.GetLogger(typeof(Log4netConfigurationUpdater));

        public static void UpdateConfiguration(string configFileName, Log4netConfigItem log4netConfigItem, object value)
        {
            XmlDocument configXmlDocument = new XmlDocument();
            configXmlDocument.Load(configFileName);

            XPathNavigator navigator = configXmlDocument.CreateNavigator();

            try
            {
                XPathExpression xPathExpression = navigator.Compile(log4netConfigItem.GetPath());
                XPathNodeIterator nodesIterator = navigator.Select(xPathExpression);

                while (nodesIterator.MoveNext())
                {
                    // The clone lets SetAttribute move around without disturbing the iterator's
                    // current position.
                    XPathNavigator node = nodesIterator.Current.Clone();
                    // The root navigator's namespace URI is empty, so the attribute is created
                    // without a namespace.
                    SetAttribute(node, string.Empty, log4netConfigItem.GetElementName(), navigator.NamespaceURI, value.ToString());
                }
                configXmlDocument.Save(configFileName);
            }
            catch (Exception e)
            {
                LOG.Error("Problem saving log4net config", e);
            }
        }

        private static void SetAttribute(XPathNavigator navigator, string prefix, string localName, string namespaceURI, string value)
        {
            if (navigator.CanEdit)
            {
                if (navigator.MoveToAttribute(localName, namespaceURI))
                {
                    navigator.SetValue(value);
                    // Returns from the attribute to its element, which is where CreateAttribute
                    // leaves the navigator in the other branch.
                    navigator.MoveToParent();
                }
                else
                {
                    navigator.CreateAttribute(prefix, localName, namespaceURI, value);
                }
            }
        }
    }
}
