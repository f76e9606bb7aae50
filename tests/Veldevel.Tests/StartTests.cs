using EVTELIN.Common.Utility;
using System;
using System.Configuration;
using System.IO;
using Xunit;

namespace Veldevel.Tests
{
    /// <summary>
    /// Starts of the POS as far as its settings go: each start is a new AppDomain whose config file is the POS's own
    /// (a copy of the built Veldevel.exe.config, kept from start to start), where ConfigUtil and EncUtill read and write
    /// as in Veldevel.exe. (Mono reads appSettings once a domain; a setting saved is read at the next start.)
    /// </summary>
    public sealed class PosConfig : IDisposable
    {
        private readonly string file = Path.Combine(Path.GetTempPath(), "vcfg-" + Guid.NewGuid().ToString("N") + ".config");

        public PosConfig()
        {
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Veldevel.exe.config"), file);
        }

        /// <summary>Runs <paramref name="run"/> in a new start and hands back what it returned (a failure comes back as its text).</summary>
        public object Start(Func<object> run)
        {
            AppDomainSetup setup = AppDomain.CurrentDomain.SetupInformation;
            setup.ConfigurationFile = file;
            AppDomain domain = AppDomain.CreateDomain("Veldevel start", null, setup);
            try
            {
                var runner = (Runner)domain.CreateInstanceAndUnwrap(typeof(Runner).Assembly.FullName, typeof(Runner).FullName);
                object result = runner.Run(run);
                if (result is Failure failure)
                    throw new Xunit.Sdk.XunitException(failure.Text);
                return result;
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        public void Dispose()
        {
            File.Delete(file);
        }

        private sealed class Runner : MarshalByRefObject
        {
            public object Run(Func<object> run)
            {
                try { return run(); }
                catch (Exception e) { return new Failure { Text = e.ToString() }; }
            }
        }

        [Serializable]
        private sealed class Failure
        {
            public string Text;
        }
    }

    /// <summary>
    /// The helpers the start stands on: the settings the login page reads at start (ConfigUtil), the PosInfo the
    /// keep-alive timer reads, the password hash every password check compares, and the device ID the server must read.
    /// </summary>
    public class StartTests
    {
        [Fact]
        public void SettingsSavedAtRegistrationAreReadAtTheNextStartUnderTheNamesItReads()
        {
            using (var pos = new PosConfig())
            {
                // a POS never registered: LoginPageViewModel compares isRegistered with "Y"
                Assert.Equal("", pos.Start(() => ConfigUtil.LoadConfig(CONFIG_KEY.isRegistered)));

                // DoRegister, then a re-registration saving again
                pos.Start(() =>
                {
                    ConfigUtil.SaveConfig(CONFIG_KEY.fixedCode, "FC0001");
                    ConfigUtil.SaveConfig(CONFIG_KEY.isRegistered, "Y");
                    ConfigUtil.SaveConfig(CONFIG_KEY.appKeyID, "AK0001");
                    return null;
                });
                pos.Start(() => { ConfigUtil.SaveConfig(CONFIG_KEY.fixedCode, "FC0002"); return null; });

                Assert.Equal("FC0002", pos.Start(() => ConfigUtil.LoadConfig(CONFIG_KEY.fixedCode)));
                Assert.Equal("Y", pos.Start(() => ConfigUtil.LoadConfig(CONFIG_KEY.isRegistered)));
                // the app key is saved as appKeyID and read at start as AppSettings["appKeyId"]
                Assert.Equal("AK0001", pos.Start(() => ConfigurationManager.AppSettings["appKeyId"]));
            }
        }

        [Fact]
        public void PersonalSettingsCreateThePosInfoWithAKeepAliveTickThatIsNeverZero()
        {
            using (var pos = new PosConfig())
            {
                Func<object> load = () =>
                {
                    ConfigUtil.LoadPersonalizationPosSettings();
                    return Util.PosInfo.SessionExtensionTickMinute + " " + Util.PosInfo.IsOskAvailable;
                };
                Assert.Equal("59 False", pos.Start(load));

                // a zero tick would fire the keep-alive login without pause: it keeps the default
                pos.Start(() => { ConfigUtil.SaveConfig(CONFIG_KEY.sessionExtensionTickMinute, "0"); return null; });
                Assert.Equal("59 False", pos.Start(load));

                pos.Start(() =>
                {
                    ConfigUtil.SaveConfig(CONFIG_KEY.sessionExtensionTickMinute, "30");
                    ConfigUtil.SaveConfig(CONFIG_KEY.oskAvailable, "Y");
                    return null;
                });
                Assert.Equal("30 True", pos.Start(load));
            }
        }

        [Fact]
        public void PasswordHashIsTheLowercaseHexSha512ThatOtherInstallsStored()
        {
            // the server hands back hashes stored by another install (re-registration compares them): the format is fixed
            Assert.Equal("ddaf35a193617abacc417349ae20413112e6fa4e89a97ea20a9eeee64b55d39a2192992a274fc1a836ba3c23a3feebbd454d4423643ce80e2a9ac94fa54ca49f",
                         EncUtill.getSha512("abc"));
        }

        [Fact]
        public void DeviceIdEncryptedWithThePosKeyIsReadByTheServer()
        {
            using (var pos = new PosConfig())
            using (var server = new PosServer.PosServer(18081))
            {
                string sent = (string)pos.Start(() => EncUtill.getRSAEncStringByChilkat("00155D01A2B3"));
                Assert.Equal("00155D01A2B3", server.Decrypt(sent));
            }
        }
    }
}
