// Stand-in for the Com0Com.CSharp package (not served here): only the members Veldevel uses.
// Where com0com's setupc.exe exists, it lists and installs the port pairs through it ("list",
// "install PortName=A PortName=B"); where it doesn't (no com0com driver installed), it starts with
// no port pairs and lists the pairs created through it while the program runs.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace Com0Com.CSharp
{
    public class Com0ComSetupCFacade
    {
        private static readonly List<CrossoverPortPair> pairs = new List<CrossoverPortPair>();
        private readonly string setupC;

        /// <param name="com0ComSetupC">Path of setupc.exe.</param>
        public Com0ComSetupCFacade(string com0ComSetupC)
        {
            setupC = com0ComSetupC;
        }

        public async Task<IEnumerable<CrossoverPortPair>> GetCrossoverPortPairsAsync()
        {
            if (!File.Exists(setupC))
            {
                lock (pairs)
                {
                    return pairs.ToList();
                }
            }

            // each port is a line "CNCA0 PortName=COM20,EmuBR=yes"; CNCAn and CNCBn are the two ends of pair n
            Dictionary<string, string> ports = new Dictionary<string, string>();
            foreach (Match line in Regex.Matches(await RunSetupCAsync("list"), @"CNC([AB])(\d+)\s+(\S+)"))
            {
                Dictionary<string, string> settings = line.Groups[3].Value.Split(',').Select(s => s.Split('='))
                    .Where(kv => kv.Length == 2).GroupBy(kv => kv[0]).ToDictionary(g => g.Key, g => g.First()[1]);
                settings.TryGetValue("PortName", out string name);
                if (name == "COM#") settings.TryGetValue("RealPortName", out name);
                ports[line.Groups[1].Value + line.Groups[2].Value] = name;
            }
            return ports.Where(p => p.Key[0] == 'A' && ports.ContainsKey("B" + p.Key.Substring(1)))
                .Select(p => new CrossoverPortPair(p.Value, ports["B" + p.Key.Substring(1)])).ToList();
        }

        public async Task<CrossoverPortPair> CreatePortPairAsync(string comPortNameA, string comPortNameB)
        {
            CrossoverPortPair pair = new CrossoverPortPair(comPortNameA, comPortNameB);
            if (!File.Exists(setupC))
            {
                lock (pairs)
                {
                    pairs.Add(pair);
                }
                return pair;
            }

            await RunSetupCAsync($"--silent install PortName={comPortNameA} PortName={comPortNameB}");
            return pair;
        }

        /// <summary>Runs setupc.exe in its own folder (it finds its driver files there); a failed command throws.</summary>
        private Task<string> RunSetupCAsync(string arguments)
        {
            return Task.Run(() =>
            {
                ProcessStartInfo info = new ProcessStartInfo(setupC, arguments)
                {
                    WorkingDirectory = Path.GetDirectoryName(setupC),
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    CreateNoWindow = true
                };
                using (Process process = Process.Start(info))
                {
                    string output = process.StandardOutput.ReadToEnd();
                    process.WaitForExit();
                    if (process.ExitCode != 0)
                    {
                        throw new InvalidOperationException($"setupc {arguments} failed ({process.ExitCode}): {output}");
                    }
                    return output;
                }
            });
        }
    }

    /// <summary>A virtual null-modem pair: what is written to one port is read from the other.</summary>
    public class CrossoverPortPair
    {
        internal CrossoverPortPair(string portNameA, string portNameB)
        {
            PortNameA = portNameA;
            PortNameB = portNameB;
        }

        public string PortNameA { get; }
        public string PortNameB { get; }
    }
}
