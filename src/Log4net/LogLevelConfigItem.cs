/*
 * Targets the level element under root in a file whose document element is log4net, for example to
 * set its value attribute to DEBUG.
 */
namespace Utilities.Log4net
{
    public class LogLevelConfigItem : Log4netConfigItem
    {
        public override string GetPath()
        {
            return "/log4net/root/level";
        }

        public override string GetElementName()
        {
            return "value";
        }
    }
}
