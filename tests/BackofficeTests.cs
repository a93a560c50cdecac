using System;
using System.Net;
using log4net;
using log4net.Core;
using log4net.Repository.Hierarchy;
using Utilities.Http;
using Xunit;

// The tests share log4net's root level and the process environment.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Utilities.Tests
{
    /// <summary>
    /// Runs against the backoffice stand-in that stubs/run starts, with its debug flag.
    /// </summary>
    public class BackofficeTests
    {
        /// <summary>
        /// A fresh config on each call, with no passkey, so a fact that changes the password or url
        /// affects no other.
        /// </summary>
        public static PLConfig Config()
        {
            return new PLConfig
            {
                Url = Environment.GetEnvironmentVariable("BACKOFFICE_URL"),
                Username = Environment.GetEnvironmentVariable("BACKOFFICE_USER"),
                Password = Environment.GetEnvironmentVariable("BACKOFFICE_PASSWORD"),
                Cie = "ACME"
            };
        }

        private static Logger Root
        {
            get { return ((Hierarchy)LogManager.GetRepository(typeof(LogUtils).Assembly)).Root; }
        }

        [Fact]
        public void SendsAnEncryptedAuthenticatedRequestAndGetsTheReply()
        {
            var json = "{\"Exception\":\"Été\"}";

            Assert.Equal(json, HttpUtils.SendToProgression(Config(), "POST", "/JobStatus/1", "1.0", "2.0", json));
#pragma warning disable 612
            // Warning 612 is C#'s use of an obsolete member, here this overload; a path without a
            // leading slash is expected to reach the same job.
            Assert.Equal(json, HttpUtils.SendToProgression(Config(), "GET", "JobStatus/1", "1.0", null));
#pragma warning restore 612
        }

        [Fact]
        public void AnErrorStatusThrowsAWebException()
        {
            var config = Config();
            config.Password = "wrong";

            Assert.Throws<WebException>(() => HttpUtils.SendToProgression(config, "GET", "/JobStatus/2", null, null, null));
        }

        [Fact]
        public void AnEncryptedPasswordIsDecryptedBeforeItIsSent()
        {
            var config = Config();
            config.Password = EncryptionUtils.Encrypt(config.Password);
            config.PasswordEncrypted = true;

            Assert.Equal("{}", HttpUtils.SendToProgression(config, "POST", "/JobStatus/3", null, null, "{}"));
        }

        [Fact]
        public void AnAcceptedConfigKeepsThePasskeyThatThenStandsForThePassword()
        {
            var config = Config();
            // TestProgressionConfig is expected to succeed even when the Url's path is elsewhere.
            config.Url = config.Url.Replace("/ACME/sync", "/somewhere/else");

            HttpUtils.TestProgressionConfig(config, "sync");

            Assert.NotNull(config.PassKey);
            config.Url = Config().Url;
            config.Password = "forgotten";
            Assert.Equal("{}", HttpUtils.SendToProgression(config, "POST", "/JobStatus/4", null, null, "{}"));
        }

        [Fact]
        public void ARefusedConfigThrowsTheServersErrorName()
        {
            var config = Config();
            config.Password = "wrong";

            var error = Assert.Throws<Exception>(() => HttpUtils.TestProgressionConfig(config, "sync"));

            Assert.Equal("Invalid credentials", error.Message);
            Assert.Null(config.PassKey);
        }

        [Fact]
        public void FollowsTheServersDebugMode()
        {
            Root.Level = Level.Info;

            HttpUtils.SendToProgression(Config(), "POST", "/JobStatus/5", null, null, "{}");

            Assert.Equal(Level.Debug, Root.Level);
        }

        /// <summary>
        /// A WebResponse with headers only, so ProcessResponseHeaders runs without a server; null
        /// leaves the debug header out.
        /// </summary>
        private class Response : WebResponse
        {
            private readonly WebHeaderCollection headers = new WebHeaderCollection();

            public Response(string debugMode)
            {
                if (debugMode != null) headers.Add(LogUtils.DEBUG_MODE_HEADER, debugMode);
            }

            public override WebHeaderCollection Headers
            {
                get { return headers; }
            }
        }

        [Fact]
        public void DebugModeFalseSetsInfoAndNoHeaderKeepsTheLevel()
        {
            Root.Level = Level.Debug;
            ProgressionResponseHeadersProcessor.ProcessResponseHeaders(new Response("false"));
            Assert.Equal(Level.Info, Root.Level);

            ProgressionResponseHeadersProcessor.ProcessResponseHeaders(new Response(null));
            Assert.Equal(Level.Info, Root.Level);
        }
    }
}
