/*
 * List row for a clerk that turns its edit and password-change button clicks into events carrying
 * the clicked button's UserModel.
 */
using Veldevel.ViewModel.User;
using Veldevel.Views.Pages.Configs;
using System;
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;

namespace Veldevel.Views.Item.User
{
    public partial class UCUsersListItem : UserControl
    {
        public event EventHandler<EditUserEventArgs> OnEditClicked;
        public event EventHandler<EditUserEventArgs> OnPWEditClicked;
        public UCUsersListItem()
        {
            InitializeComponent();
        }

        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            // The model comes from the clicked button's DataContext; if that is not a UserModel,
            // `as` yields null and null is passed on in the event args.
            var model = ((Button)sender).DataContext as UserModel;

            this.OnEditClicked?.Invoke(this, new EditUserEventArgs(model));

        }

        private void btnPWEdit_Click(object sender, RoutedEventArgs e)
        {
            var model = ((Button)sender).DataContext as UserModel;

            this.OnPWEditClicked?.Invoke(this, new EditUserEventArgs(model));
        }
    }
}
