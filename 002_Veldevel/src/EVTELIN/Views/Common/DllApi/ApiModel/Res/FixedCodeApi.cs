/*
 * Response listing fixed codes together with their count, kept as text.
 */
using System.Collections.Generic;

namespace EVTELIN.ApiModel.Res
{
    public class FixedCode_Res : Common_Res
    {
        public string fixedCodeListCnt { get; set; }
        public List<string> fixedCodeList { get; set; }
    }
}
