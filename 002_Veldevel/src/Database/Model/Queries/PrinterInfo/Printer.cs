/*
 * Maps one printer's settings to and from JSON: name, port, baud rate, whether it prints receipts
 * or orders, and type and use flags.
 */
using Newtonsoft.Json;

namespace Veldevel.Database.Model
{
    public class Printer
    {
        [JsonProperty("printerseq")]
        public int PrinterSeq { get; set; }
        [JsonProperty("printername")]
        public string PrinterName { get; set; }
        [JsonProperty("printerport")]
        public string PrinterPort { get; set; }
        /// <summary>
        /// BaudRate is kept as a string, so code that opens a port must parse it to a number.
        /// </summary>
        [JsonProperty("baudrate")]
        public string BaudRate { get; set; }
        /// <summary>
        /// PrintReceipt, PrintOrder, UseFlag and DeleteFlag are ints used as flags. Nothing here
        /// limits them to 0 and 1.
        /// </summary>
        [JsonProperty("printreceipt")]
        public int PrintReceipt { get; set; }
        [JsonProperty("printorder")]
        public int PrintOrder { get; set; }
        [JsonProperty("printertype")]
        public int PrinterType { get; set; }
        [JsonProperty("useflag")]
        public int UseFlag { get; set; }
        [JsonProperty("deleteflag")]
        public int DeleteFlag { get; set; }
        [JsonProperty("add_date")]
        public string Add_date { get; set; }
        [JsonProperty("mod_date")]
        public string Mod_date { get; set; }
    }
}
