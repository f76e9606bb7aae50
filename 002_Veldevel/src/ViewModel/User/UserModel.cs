/*
 * Holds one user account for JSON exchange. The JsonProperty attributes map its properties to
 * lowercase keys such as "userid", "name" and "password". Only UseFlag raises PropertyChanged; the
 * other setters store silently.
 */
using Newtonsoft.Json;
using System.ComponentModel;

namespace Veldevel.ViewModel.User
{
    public class UserModel : INotifyPropertyChanged
    {
        private int _userId;
        private string _userNo;
        private string _userName;
        private string _userPw;
        private string _addDate;
        private string _modDate;
        private int _useflag;
        /// <summary>
        /// Starts as UserType.Normal. Newtonsoft.Json sets only the keys present in the input, so a
        /// record without "usertype" keeps Normal.
        /// </summary>
        private UserType _userType = UserType.Normal;

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public UserModel()
        {

        }
        public UserModel(UserModel smm)
        {

        }

        public UserModel toListItem()
        {
            return new UserModel(this);
        }

        public override string ToString()
        {
            return "";
        }
        [JsonProperty("userid")]
        public int UserID { get { return _userId; } set { _userId = value; } }
        [JsonProperty("usertype")]
        public UserType UserType { get { return _userType ; } set { _userType = value; } }
        [JsonProperty("userno")]
        public string UserNo { get { return _userNo; } set { _userNo = value; } }
        [JsonProperty("name")]
        public string UserName { get { return _userName; } set { _userName = value; } }
        [JsonProperty("password")]
        public string UserPw { get { return _userPw; } set { _userPw = value; } }
        [JsonProperty("add_date")]
        public string AddDate { get { return _addDate; } set { _addDate = value; } }
        [JsonProperty("mod_date")]
        public string ModDate { get { return _modDate; } set { _modDate = value; } }
        /// <summary>
        /// The one notifying property here, so a bound toggle or filter updates when it changes.
        /// The event fires even when the value is the same.
        /// </summary>
        [JsonProperty("useflag")]
        public int UseFlag { get { return _useflag; } set { _useflag = value; OnPropertyChanged("UseFlag"); } }
    }
}
