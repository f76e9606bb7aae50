/*
 * Lets the user add a new category or edit an existing one from a name box and a use/unused radio
 * pair. Both the save and edit handlers reject a blank name, write the entry through DaoCategory,
 * and then read the stored row back into categoryList. After that they raise SaveClicked, so the
 * host can read categoryList. The edit path works on _categoryModel, which the host must assign
 * beforehand.
 */
using Veldevel.Views.UserControls;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Veldevel.ViewModel;

namespace Veldevel.Views.Item.ProductSetting
{
    public partial class UCCategoryAddPopup : UserControl
    {
        public event EventHandler SaveClicked;
        public event EventHandler CancelClicked;
        /// <summary>
        /// Edited in place by btnEdit_Click. When it is null, the edit button silently does
        /// nothing.
        /// </summary>
        public CategoryModel _categoryModel { get; set; }
        /// <summary>
        /// Replaced after each successful save or edit with the rows read back for the saved key.
        /// SaveClicked handlers read the result from here.
        /// </summary>
        public List<Database.Model.Category> categoryList { get; set; }

        public UCCategoryAddPopup()
        {
            InitializeComponent();
            // New entries default to in use. A checked rbUse becomes UseFlag 1, otherwise 0.
            rbUse.IsChecked = true;
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Whitespace-only names are refused. If MainWindow is not a PosMain, the popup call
            // throws, the exception is logged, and the method still returns without saving.
            if (lbtCategotyName.InputText.Trim() == string.Empty)
            {
                try { (Application.Current.MainWindow as PosMain).showErrorPopup("카테고리명을 입력하세요.", "");
                } catch (Exception ex) { global::EVTELIN.Common.Utility.Util.consoleLog(ex); return; }
                return;
            }

            CategoryModel model = new CategoryModel();

            // The untrimmed text is stored, so surrounding spaces survive even though the blank
            // check trims.
            model.CategoryName = lbtCategotyName.InputText;
            model.UseFlag = (rbUse.IsChecked == true) ? 1 : 0;

            // The value returned by the insert is used as the key to reload the new row.
            int key = Database.SQLite.Instance().DaoCategory.InsertCategoryInfo(model);

            categoryList = Database.SQLite.Instance().DaoCategory.GetCategoryInfo(key);

            if (SaveClicked != null)
            {
                SaveClicked(this, EventArgs.Empty);
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            if (CancelClicked != null)
            {
                CancelClicked(this, EventArgs.Empty);
            }
        }

        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            if (lbtCategotyName.InputText.Trim() == string.Empty)
            {
                try { (Application.Current.MainWindow as PosMain).showErrorPopup("카테고리명을 입력하세요.", "");
                } catch (Exception ex) { global::EVTELIN.Common.Utility.Util.consoleLog(ex); return; }
                return;
            }

            if (_categoryModel != null)
            {
                _categoryModel.CategoryName = lbtCategotyName.InputText;
                _categoryModel.UseFlag = (rbUse.IsChecked == true) ? 1 : 0;

                Database.SQLite.Instance().DaoCategory.UdateCategoryInfo(_categoryModel);

                // The reload uses the model's existing CategorySeq, because an update creates no
                // new key.
                categoryList = Database.SQLite.Instance().DaoCategory.GetCategoryInfo(_categoryModel.CategorySeq);

                if (SaveClicked != null)
                {
                    SaveClicked(this, EventArgs.Empty);
                }
            }
        }

        private void CategoryRadioButton_Click(object sender, RoutedEventArgs e)
        {
        }
    }
}
