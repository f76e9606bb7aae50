/*
 * Response carrying the list of terms items.
 */
using EVTELIN.Items;
using System.Collections.Generic;

namespace EVTELIN.ApiModel.Res
{
    class TermsList_Res : Common_Res
    {
        public List<TermItem> termsList
        {
            get;set;
        }
    }
}
