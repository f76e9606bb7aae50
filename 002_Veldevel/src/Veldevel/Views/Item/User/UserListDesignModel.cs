/*
 * Supplies sample user rows for the design surface: one supervisor and six normal users in an
 * observable collection, under the same PagedUserList name that the real settings page binds to.
 */
using Veldevel.ViewModel.User;
using System.Collections.ObjectModel;

namespace Veldevel.Views.Item.User
{
    public class UserListDesignModel
    {
        /// <summary>
        /// Each read builds a fresh object, so separate design-time bindings never share one list.
        /// </summary>
        public static UserListDesignModel Instance => new UserListDesignModel();

        public ObservableCollection<UserModel> PagedUserList { get; set; }

        public UserListDesignModel()
        {
            // Passwords are left empty because this data exists only for the designer view.
            PagedUserList = new ObservableCollection<UserModel>
            {
                new UserModel { UserType = UserType.Supervisor, UserNo = "00000", UserName ="관리자", UserPw = "" },
                new UserModel { UserType = UserType.Normal, UserNo = "00001", UserName = "김시루", UserPw = "" },
                new UserModel { UserType = UserType.Normal, UserNo = "00002", UserName = "이시루", UserPw = "" },
                new UserModel { UserType = UserType.Normal, UserNo = "00003", UserName = "박시루", UserPw = "" },
                new UserModel { UserType = UserType.Normal, UserNo = "00004", UserName = "최시루", UserPw = "" },
                new UserModel { UserType = UserType.Normal, UserNo = "00005", UserName = "장시루", UserPw = "" },
                new UserModel { UserType = UserType.Normal, UserNo = "00006", UserName = "허시루", UserPw = "" }
            };
        }
    }


}
