/*
 * Tests encryption and config reading: a known-answer ciphertext, a round trip back to the text,
 * failure with a wrong key or non-Base64 input, and the same plain values read from the default
 * config and from Raw.config.
 */
using System;
using System.IO;
using EncDecLib;
using Xunit;

namespace EncDecLib.Tests
{
    public class GlobalTests
    {
        [Fact]
        public void EncryptStringGivesKnownAnswer()
        {
            // The fixed expected string pins EncryptString's exact output for this input and key,
            // so any change to how it encrypts or encodes fails here.
            Assert.Equal("w2JmqgXtDbc=", Global.EncryptString("hello", "k"));
        }

        [Fact]
        public void DecryptStringRoundTripsGB2312Text()
        {
            string ciphertext = Global.EncryptString("你好，世界", "key");
            Assert.Equal("你好，世界", Global.DecryptString(ciphertext, "key"));
        }

        [Fact]
        public void DecryptStringFailsOnWrongKeyOrNonBase64()
        {
            string ciphertext = Global.EncryptString("你好，世界", "key");
            // A wrong key is only required to give different text; no exception is expected.
            Assert.NotEqual("你好，世界", Global.DecryptString(ciphertext, "other"));
            // Input that is not valid Base64 must come out of DecryptString as a FormatException.
            Assert.Throws<FormatException>(() => Global.DecryptString("not base64!", "key"));
        }
    }

    public class DBConfigHelpTests
    {
        [Fact]
        public void GetAppSettingsDecrypts()
        {
            Assert.Equal("app secret", DBConfigHelp.GetAppSettings("Secret"));
        }

        [Fact]
        public void GetConnectionStringsDecrypts()
        {
            Assert.Equal("Server=localhost;Database=test", DBConfigHelp.GetConnectionStrings("Db"));
        }

        [Fact]
        public void FlagNotExactlyTrueGivesRawValues()
        {
            string directory = AppDomain.CurrentDomain.BaseDirectory;
            AppDomainSetup setup = new AppDomainSetup();
            setup.ApplicationBase = directory;
            // The new domain reads its settings from Raw.config instead of the default config, so
            // helper calls made inside it see that file.
            setup.ConfigurationFile = Path.Combine(directory, "Raw.config");
            AppDomain domain = AppDomain.CreateDomain("Raw", null, setup);
            try
            {
                // RawReader derives from MarshalByRefObject, so this returns a proxy whose methods
                // run inside the new domain.
                RawReader reader = (RawReader)domain.CreateInstanceAndUnwrap(typeof(RawReader).Assembly.FullName, typeof(RawReader).FullName);
                Assert.Equal("app secret", reader.AppSetting());
                Assert.Equal("Server=localhost;Database=test", reader.ConnectionString());
            }
            finally
            {
                // Unloading in finally releases the domain even when an assertion fails.
                AppDomain.Unload(domain);
            }
        }
    }

    public class RawReader : MarshalByRefObject
    {
        public string AppSetting()
        {
            return DBConfigHelp.GetAppSettings("Secret");
        }

        public string ConnectionString()
        {
            return DBConfigHelp.GetConnectionStrings("Db");
        }
    }
}
