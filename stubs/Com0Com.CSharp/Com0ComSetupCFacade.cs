// Stand-in for the Com0Com.CSharp package (not served here): only the members Veldevel uses.
// No com0com driver is installed here, so setupc.exe is not run: the stand-in starts with no port pairs
// and lists the pairs created through it while the program runs.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Com0Com.CSharp
{
    public class Com0ComSetupCFacade
    {
        private static readonly List<CrossoverPortPair> pairs = new List<CrossoverPortPair>();

        /// <param name="com0ComSetupC">Path of setupc.exe; kept for the real package, not run here.</param>
        public Com0ComSetupCFacade(string com0ComSetupC)
        {
        }

        public Task<IEnumerable<CrossoverPortPair>> GetCrossoverPortPairsAsync()
        {
            lock (pairs)
            {
                return Task.FromResult<IEnumerable<CrossoverPortPair>>(pairs.ToList());
            }
        }

        public Task<CrossoverPortPair> CreatePortPairAsync(string comPortNameA, string comPortNameB)
        {
            CrossoverPortPair pair = new CrossoverPortPair(comPortNameA, comPortNameB);
            lock (pairs)
            {
                pairs.Add(pair);
            }
            return Task.FromResult(pair);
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
