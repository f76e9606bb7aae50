/*
 * Pairs a pattern string with an integer order type, serialized under the keys pattern and
 * ordertype.
 */
using Newtonsoft.Json;
using static Veldevel.Database.Model.CAT;

namespace Veldevel.Database.Model
{
    public class PatternModel
    {
        [JsonProperty("pattern")]
        public string Pattern { get; set; }

        [JsonProperty("ordertype")]
        public int Ordertype { get; set; }
    }
}
