/*
 * Maps one link row pairing a product with an option group, so one product can have many options
 * and one option many products.
 */
using Newtonsoft.Json;

namespace Veldevel.Database.Model
{
    public class ProductOptionLink
    {
        [JsonProperty("poseq")]
        public int Poseq { get; set;}
        [JsonProperty("productseq")]
        public int Productseq { get; set; }
        [JsonProperty("optionseq")]
        public int Optionseq { get; set; }
    }
}
