/*
 * Plain data holder for one order reference: business number, order code, external order sequence
 * and an integer data type.
 */
using System;

namespace MPOSUploader.API
{
    public class MessageClass
    {
        public String companynum { get; set; }        // 사업자번호
        public String ordercode { get; set; }               // 주문번호
        public String exorderseq { get; set; }               // 외부주문 SEQ
        public int datatype { get; set; }

    }
}
