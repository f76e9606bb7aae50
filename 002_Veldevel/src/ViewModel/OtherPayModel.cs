/*
 * Screen model for one other-payment method, serialized with Json.NET under the lowercase names in
 * its JsonProperty attributes. The name, sort order, use flag and delete flag raise
 * PropertyChanged so bound views refresh after an edit. The seq, code and date fields do not
 * notify.
 */
using Newtonsoft.Json;
using System.ComponentModel;

namespace Veldevel.ViewModel
{
    /// <summary>
    /// 기타결제 수단(tbl_otherpay) 화면 모델. 필드는 Database.Model.OtherPay와 같다.
    /// </summary>
    public class OtherPayModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public override string ToString()
        {
            // Controls that show the object without a template display its name; a null name
            // returns null.
            return OtherPayName;
        }

        [JsonProperty("otherpayseq")]
        public int OtherPaySeq { get; set; }
        [JsonProperty("otherpaycode")]
        public string OtherPayCode { get; set; }
        private string _otherPayName;
        [JsonProperty("otherpayname")]
        public string OtherPayName { get { return _otherPayName; } set { _otherPayName = value; OnPropertyChanged("OtherPayName"); } }
        private int _otherPaySort;
        [JsonProperty("otherpaysort")]
        public int OtherPaySort { get { return _otherPaySort; } set { _otherPaySort = value; OnPropertyChanged("OtherPaySort"); } }
        [JsonProperty("add_date")]
        public string AddDate { get; set; }
        [JsonProperty("mod_date")]
        public string ModDate { get; set; }
        private int _useflag;
        [JsonProperty("useflag")]
        public int UseFlag { get { return _useflag; } set { _useflag = value; OnPropertyChanged("UseFlag"); } }
        private int _deleteflag;
        [JsonProperty("deleteflag")]
        public int DeleteFlag { get { return _deleteflag; } set { _deleteflag = value; OnPropertyChanged("DeleteFlag"); } }
    }
}
