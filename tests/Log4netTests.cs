/*
 * Checks that Log4netConfigurationUpdater sets only the root level in a log4net XML file.
 */
using System.IO;
using System.Xml;
using Utilities.Log4net;
using Xunit;

namespace Utilities.Tests
{
    public class Log4netTests
    {
        /// <summary>
        /// Writes a config whose appender also has level INFO, updates it to DEBUG, asserts the
        /// appender kept INFO, and returns the root's level value, or null.
        /// </summary>
        private static string Update(string rootXml)
        {
            var file = Path.GetTempFileName();
            File.WriteAllText(file, "<log4net><appender name=\"a\"><level value=\"INFO\"/></appender><root>" + rootXml + "</root></log4net>");

            Log4netConfigurationUpdater.UpdateConfiguration(file, new LogLevelConfigItem(), "DEBUG");

            var document = new XmlDocument();
            document.Load(file);
            Assert.Equal("INFO", document.SelectSingleNode("/log4net/appender/level/@value").Value);
            return document.SelectSingleNode("/log4net/root/level/@value")?.Value;
        }

        [Fact]
        public void SetsTheRootLevelAlone()
        {
            Assert.Equal("DEBUG", Update("<level value=\"INFO\"/>"));
            // A level with no value attribute gets one.
            Assert.Equal("DEBUG", Update("<level/>"));
        }
    }
}
