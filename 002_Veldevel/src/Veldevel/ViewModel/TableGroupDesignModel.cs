/*
 * Supplies fixed sample data: three TableGroup entries and three SectionAreaModel entries using
 * the same three names in the same order. Instance builds a new copy on every read, and neither
 * setter raises change notification.
 */
using System.Collections.ObjectModel;


namespace Veldevel.ViewModel
{
    public class TableGroupDesignModel
    {
        public static TableGroupDesignModel Instance
        {
            get { return new TableGroupDesignModel(); }
        }
        private ObservableCollection<TableGroup> _tableGroup;
        private ObservableCollection<SectionAreaModel> _sectionAreaModel;
        public ObservableCollection<TableGroup> TableGroup
        {
            get { return _tableGroup; }
            set
            {
                _tableGroup = value;
            }
        }

        public ObservableCollection<SectionAreaModel> SectionArealList
        {
            get { return _sectionAreaModel; }
            set
            {
                _sectionAreaModel = value;
            }
        }
        /// <summary>
        /// Class의 생성자로서 동적으로 설정된 내용의 Table 구성원을 Defaul값으로 설정하여 초기화 한다.
        /// </summary>
        public TableGroupDesignModel()
        {
            // Ids run from 1 to 3, and only the last group turns its divider off.
            this.TableGroup = new ObservableCollection<TableGroup>
            { 
                new TableGroup { Id = 1,  Name = "본관", ShowDivider = true },
                new TableGroup { Id = 2,  Name = "별관", ShowDivider = true },
                new TableGroup { Id = 3,  Name = "배달/포장", ShowDivider = false },                
            };

            // Kept in the same order as TableGroup, though nothing here links the two lists.
            this.SectionArealList = new ObservableCollection<SectionAreaModel>
            {
                new SectionAreaModel { SectionName = "본관" },
                new SectionAreaModel { SectionName = "별관" },
                new SectionAreaModel { SectionName = "배달/포장" },
            };
        }
    }
}
