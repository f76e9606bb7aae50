/*
 * Edits a table's name and size, where a radio button picks one of three fixed pixel sizes, and
 * writes the result through the table DAO chosen by PosMain's Shoptype. For golf shops (Shoptype
 * 2) a numeric name doubles as the table number. Renaming to a different number checks whether
 * that number is taken, renumbers or disables the record, and adjusts the MaxTableCount of the
 * section involved. SaveClicked is raised after the write, and also when no _tableInfo was set.
 */
using Veldevel.Database.Model;
using Veldevel.Database;
using Veldevel.ViewModel;
using Veldevel.Views.Popups;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace Veldevel.Views.Item.Table
{
    /// <summary>
    /// UCTableEditPopup.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class UCTableEditPopup : UserControl
    {
        public event EventHandler SaveClicked;
        public event EventHandler CancelClicked;

        public TableInfo _tableInfo { get; set; }

        public UCTableEditPopup()
        {
            InitializeComponent();
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (_tableInfo != null)
            {
                // Large is 184x152 and medium is 88x152. Small, 88x72, is the fallback whenever
                // neither of the other buttons is checked. Sizes are stored as strings.
                int width = 0;
                int height = 0;
                if (rbLarge.IsChecked.GetValueOrDefault())
                {
                    width = 184;
                    height = 152;
                }
                else if (rbMedium.IsChecked.GetValueOrDefault())
                {
                    width = 88;
                    height = 152;
                }
                else
                {
                    width = 88;
                    height = 72;
                }

                //일반 매장
                if (PosMain.Instance().system.Shoptype == 1)
                {
                    _tableInfo.TableName = tbTableName.Text;
                    _tableInfo.Width = width.ToString();
                    _tableInfo.Height = height.ToString();

                    SQLite.Instance().DaoTable.UdateTableInfo(_tableInfo);
                }
                else if (PosMain.Instance().system.Shoptype == 2)
                {
                    // Only a name that parses as an integer different from the current TableSeq
                    // triggers renumbering. For example, renaming table 5 to 12 looks up table 12,
                    // while renaming it to "A" or to 5 skips straight to the plain update.
                    int tableName = 0;
                    if (int.TryParse(tbTableName.Text, out tableName) && tableName != _tableInfo.TableSeq)
                    {
                        List<SectionArea> sectionAreaList = SQLite.Instance().DaoGolfSection.GetAllSectionAreaInfo();

                        GolfTable TableInfo = SQLite.Instance().DaoGolfTable.GetTableInfoByTableSeq(tableName).FirstOrDefault();
                        // An in-use target with a numeric stored name aborts with an error. One
                        // with a non-numeric stored name asks the user, and any answer other than
                        // No proceeds. Both aborts return before any write and without
                        // SaveClicked.
                        if (TableInfo?.Useflag == 1)
                        {
                            if (!int.TryParse(TableInfo?.TableName, out int oldTableName))
                            {
                                var popup = new CommonPopup("경고", "이미 사용하고있는 테이블 번호입니다. \n기존 테이블을 삭제하시겠습니까?", MessageBoxButton.YesNo);
                                popup.Owner = Window.GetWindow(this);
                                popup.ShowDialog();
                                if (popup.Result == MessageBoxResult.No)
                                {
                                    return;
                                }
                            }
                            else
                            {
                                ((PosMain)Application.Current.MainWindow).showErrorPopup("이미 사용하고있는 테이블 번호입니다. \n미사용중인 테이블 번호를 입력해주세요.", "");
                                return;
                            }
                        }

                        // With no record at the target number, the current row is moved to it.
                        // Otherwise, the row under the current number is disabled.
                        if (TableInfo == null)
                            SQLite.Instance().DaoGolfTable.SetTableSeq(_tableInfo.TableSeq, tableName);
                        else
                            SQLite.Instance().DaoGolfTable.SetTableDisable(_tableInfo.TableSeq);
                        // Updating TableSeq here makes the final UdateTableInfo write under the
                        // new number.
                        _tableInfo.TableSeq = tableName;

                        // The section list was fetched before any change so it can be saved back
                        // whole. The section that owned the target table loses one from
                        // MaxTableCount unless it is flagged deleted, and the list is saved even
                        // when no section matched.
                        if (TableInfo?.SectionSeq != _tableInfo.SectionSeq)
                        {
                            SectionArea sectionArea = sectionAreaList.FirstOrDefault(x => x.SectionSeq == TableInfo?.SectionSeq);
                            if (sectionArea != null && sectionArea.Deleteflag == 0)
                            {
                                sectionArea.MaxTableCount--;
                            }
                            SQLite.Instance().DaoGolfSection.SetSectionListInfo(sectionAreaList);
                        }
                    }
                        

                    // Reached on every golf path that did not abort, so the name and size are
                    // written whether or not renumbering happened.
                    _tableInfo.TableName = tbTableName.Text;
                    _tableInfo.Width = width.ToString();
                    _tableInfo.Height = height.ToString();

                    SQLite.Instance().DaoGolfTable.UdateTableInfo(_tableInfo);
                }
            }


            SaveClicked?.Invoke(this, EventArgs.Empty);
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            CancelClicked?.Invoke(this, EventArgs.Empty);
        }

        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Same filter as the area name box: typed text with anything outside letters, digits and
        /// the listed Hangul ranges is dropped.
        /// </summary>
        private void tbTableName_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            string regexDollar = @"[^a-zA-Z0-9ㄱ-ㅎ가-히각-힣ㅏ-ㅣ]";

            if (Regex.IsMatch(e.Text, regexDollar))
                e.Handled = true;

        }
    }
}
