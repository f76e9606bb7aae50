/*
 * Provides a form for entering a section name and either inserting a new section or renaming the
 * one assigned to _sectionAreaModel. It writes to the regular-shop or the golf-shop section DAO
 * depending on PosMain's Shoptype. Both paths report success through SaveClicked, while cancel
 * only raises CancelClicked. Blank names are rejected with a modal popup owned by the containing
 * window.
 */
using Veldevel.Database.Model;
using Veldevel.Database;
using Veldevel.ViewModel;
using Veldevel.Views.Popups;
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace Veldevel.Views.Item.Table
{
    /// <summary>
    /// UCAreaAddPopup.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class UCAreaAddPopup : UserControl
    {
        public event EventHandler SaveClicked;
        public event EventHandler CancelClicked;

        public SectionAreaModel _sectionAreaModel { get; set; }

        public UCAreaAddPopup()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Validation runs before anything is built, so a blank name neither reaches the database
        /// nor raises SaveClicked.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(tbAreaName.Text))
            {
                Window owner = Window.GetWindow(this);
                var popup = new CommonPopup("확인", "구역명이 공란일 수 없습니다.\n 다시 입력해주세요.");
                popup.Owner = owner;

                popup.ShowDialog();

                return;
            }

            // The fresh model carries only the name. Shoptype 1 writes it through the regular
            // section DAO and 2 through the golf one; any other value writes nothing yet still
            // raises SaveClicked.
            SectionAreaModel insertSectionModel = new SectionAreaModel();
            insertSectionModel.SectionName = tbAreaName.Text;
            //일반 매장
            if (PosMain.Instance().system.Shoptype == 1)
            {
                SQLite.Instance().DaoSection.InsertSectionInfo(insertSectionModel);
            }
            else if (PosMain.Instance().system.Shoptype == 2)
            {
                SQLite.Instance().DaoGolfSection.InsertSectionInfo(insertSectionModel);
            }

            SaveClicked?.Invoke(this, EventArgs.Empty);
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            CancelClicked?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Does nothing, not even the blank-name check or SaveClicked, when no model has been
        /// assigned. The assigned model is changed in place, so the caller's own instance holds the
        /// new name.
        /// </summary>
        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            if (_sectionAreaModel != null)
            {
                if (string.IsNullOrEmpty(tbAreaName.Text))
                {
                    Window owner = Window.GetWindow(this);
                    var popup = new CommonPopup("확인", "구역명이 공란일 수 없습니다.\n 다시 입력해주세요.");
                    popup.Owner = owner;

                    popup.ShowDialog();

                    return;
                }

                _sectionAreaModel.SectionName = tbAreaName.Text;

                //일반 매장
                if (PosMain.Instance().system.Shoptype == 1)
                {
                    SQLite.Instance().DaoSection.UdateSectionInfo(_sectionAreaModel);
                }
                else if (PosMain.Instance().system.Shoptype == 2)
                {
                    SQLite.Instance().DaoGolfSection.UdateSectionInfo(_sectionAreaModel);
                }

                SaveClicked?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Setting Handled drops any typed text containing a character outside ASCII letters,
        /// digits and the listed Hangul ranges, so spaces and punctuation never reach the box as
        /// typed.
        /// </summary>
        private void tbAreaName_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            string regexDollar = @"[^a-zA-Z0-9ㄱ-ㅎ가-히각-힣ㅏ-ㅣ]";

            if (Regex.IsMatch(e.Text, regexDollar))
                e.Handled = true;

        }
    }
}
