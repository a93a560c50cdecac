/*
 * Names the XPath of a log4net config node and the attribute that Log4netConfigurationUpdater sets
 * on it.
 */
namespace Utilities.Log4net
{
    public abstract class Log4netConfigItem
    {
        public abstract string GetPath();

        public abstract string GetElementName();
    }
}
