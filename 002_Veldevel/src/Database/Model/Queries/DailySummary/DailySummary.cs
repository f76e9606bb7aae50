/*
 * Holds one day's sales split by kind (total, discount, tax, net, count and per payment method).
 * Each int has a matching *text property for display that formats it with thousands grouping. None
 * of the text properties store anything, so they always reflect the current int.
 */
namespace Veldevel.Database.Model
{
    public class DailySummary
    {
        public string Saledate { get; set; }
        public int Totalsale { get; set; }
        /// <summary>
        /// Formats with "#,#" using the current culture's group separator. For example, 1234567
        /// gives "1,234,567" and 980 gives "980".
        /// </summary>
        public string Totalsaletext { get
            {
                // The zero branch is required because "#,#" renders 0 as an empty string, which
                // would leave a blank cell instead of "0".
                if(Totalsale != 0)
                    return string.Format("{0:#,#}", Totalsale);
                else
                    return "0";
            } }
        /// <summary>
        /// Negative values keep their sign through the format, so a discount of -1500 shows as
        /// "-1,500".
        /// </summary>
        public int Discountsale { get; set; }
        public string Discountsaletext
        {
            get
            {
                if(Discountsale != 0)
                    return string.Format("{0:#,#}", Discountsale);
                else
                    return "0";
            }
        }
        public int Taxsale { get; set; }
        public string Taxsaletext
        {
            get
            {
                if (Taxsale != 0)
                    return string.Format("{0:#,#}", Taxsale);
                else
                    return "0";
            }
        }
        public int Netsale { get; set; }
        public string Netsaletext
        {
            get
            {
                if (Netsale != 0)
                    return string.Format("{0:#,#}", Netsale);
                else
                    return "0";
            }
        }
        /// <summary>
        /// Salecount is a count, not an amount, but it goes through the same formatting. For
        /// example, 1200 shows as "1,200".
        /// </summary>
        public int Salecount { get; set; }
        public string Salecounttext
        {
            get
            {
                if (Salecount != 0)
                    return string.Format("{0:#,#}", Salecount);
                else
                    return "0";
            }
        }
        public int Cashsale { get; set; }
        public string Cashsaletext
        {
            get
            {
                if (Cashsale != 0)
                    return string.Format("{0:#,#}", Cashsale);
                else
                    return "0";
            }
        }
        public int Cardsale { get; set; }
        public string Cardsaletext
        {
            get
            {
                if (Cardsale != 0)
                    return string.Format("{0:#,#}", Cardsale);
                else
                    return "0";
            }
        }
        public int Etcsale { get; set; }
        public string Etcsaletext
        {
            get
            {
                if (Etcsale != 0)
                    return string.Format("{0:#,#}", Etcsale);
                else
                    return "0";
            }
        }
        /// <summary>
        /// OtherEtcsale, Tellezasale and Externsale follow the same zero rule. Any new amount added
        /// here needs the same "0" branch to avoid blank output.
        /// </summary>
        public int OtherEtcsale { get; set; }
        public string OtherEtcsaletext
        {
            get
            {
                if (OtherEtcsale != 0)
                    return string.Format("{0:#,#}", OtherEtcsale);
                else
                    return "0";
            }
        }

        public int Tellezasale { get; set; }
        public string Tellezasaletext
        {
            get
            {
                if (Tellezasale != 0)
                    return string.Format("{0:#,#}", Tellezasale);
                else
                    return "0";
            }
        }

        public int Externsale { get; set; }
        public string Externsaletext
        {
            get
            {
                if (Externsale != 0)
                    return string.Format("{0:#,#}", Externsale);
                else
                    return "0";
            }
        }
    }
}
