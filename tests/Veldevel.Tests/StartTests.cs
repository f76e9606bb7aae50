using System;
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
        /// <summary>
        /// A fresh name per instance, so settings saved by one test's starts never reach another
        /// test.
        /// </summary>
        private readonly string file = Path.Combine(Path.GetTempPath(), "vcfg-" + Guid.NewGuid().ToString("N") + ".config");

        public PosConfig()
        {
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Veldevel.exe.config"), file);
        }

        /// <summary>
        /// Runs <paramref name="run"/> in a new start and hands back what it returned (a failure comes back as its text);
        /// with <paramref name="entry"/>, that program is run first and is the start's entry assembly, as Veldevel.exe is.
        /// </summary>
        public object Start(Func<object> run, string entry = null)
        {
            AppDomainSetup setup = AppDomain.CurrentDomain.SetupInformation;
            // Each start reads its settings from this copy, so a setting saved in one start is
            // read by the next.
            setup.ConfigurationFile = file;
            AppDomain domain = AppDomain.CreateDomain("Veldevel start", null, setup);
            try
            {
                if (entry != null)
                    domain.ExecuteAssembly(entry);
                var runner = (Runner)domain.CreateInstanceAndUnwrap(typeof(Runner).Assembly.FullName, typeof(Runner).FullName);
                object result = runner.Run(run);
                // Exceptions come back as text rather than crossing the domain boundary; this
                // turns them back into a test failure.
                if (result is Failure failure)
                    throw new Xunit.Sdk.XunitException(failure.Text);
                return result;
            }
            finally
            {
                // Unloaded even when run fails, so no start's domain outlives the call.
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
}
