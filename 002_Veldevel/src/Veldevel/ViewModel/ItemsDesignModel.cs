/*
 * Builds a fixed sample floor plan of tables: one ObservableCollection of TableInfo, each placed
 * by RowIndex and ColumnIndex. Some tables are marked TableType.Set or TableType.Order and given a
 * list of order lines. The static Instance property hands a new, fully populated model to each
 * reader, so no two readers share or alter one another's data. Placement uses only even rows and
 * columns, which leaves every odd row and column empty between neighbouring tables.
 */
using Veldevel.Database;
using Veldevel.Database.Model;
using System.Collections.ObjectModel;

namespace Veldevel.ViewModel
{
    /// <summary>
    /// Has no data access of its own; every table and order line is written out in the constructor.
    /// </summary>
    public class ItemsDesignModel
    {
        /// <summary>
        /// Each read of Instance runs the constructor again and returns a new object with a new
        /// collection.
        /// </summary>
        public static ItemsDesignModel Instance
        {
            get { return new ItemsDesignModel(); }
        }

        /// <summary>
        /// Starts as an empty collection so Items is not null even before the constructor replaces
        /// it.
        /// </summary>
        private ObservableCollection<TableInfo> _items = new ObservableCollection<TableInfo>();
        public System.Collections.ObjectModel.ObservableCollection<TableInfo> Items
        {
            // Returns the current collection; it stays non-null unless a caller assigns null
            // through the setter.
            get { return _items; }
            set
            {
                // Reassigning the collection already held does nothing. This class raises no
                // property-change event, so a view sees a replaced collection only when it reads
                // Items again.
                if (this._items == value)
                    return;

                this._items = value;
            }
        }

        /// <summary>
        /// Replaces the empty initial collection with seventeen tables.
        /// </summary>
        public ItemsDesignModel()
        {
            // Row 0 holds six tables at columns 0 to 10. Row 2 holds five; the first three are Set
            // tables with orders and the last two have none. Row 4 holds five Order tables with
            // orders at columns 0 to 8. Row 6 holds one Order table with no orders. Every table
            // that has orders carries the same nine Product entries, in which a name can repeat,
            // such as 한우라면 four times with different numbers. Tables given no TableType keep
            // whatever default TableInfo assigns.
            Items = new ObservableCollection<TableInfo> {   /* 본관 탭 */
                new TableInfo { TableName = "본관 1", RowIndex = 0, ColumnIndex = 0 },              
                new TableInfo { TableName = "본관 2", RowIndex = 0, ColumnIndex = 2 },               
                new TableInfo { TableName = "본관 3", RowIndex = 0, ColumnIndex = 4 },              
                new TableInfo { TableName = "본관 4", RowIndex = 0, ColumnIndex = 6 },         
                new TableInfo { TableName = "본관 5", RowIndex = 0, ColumnIndex = 8 },          
                new TableInfo { TableName = "본관 20", RowIndex = 0, ColumnIndex = 10 },
                new TableInfo { TableName = "본관 6", TableType = TableType.Set, RowIndex = 2, ColumnIndex = 0,
                    Orders = new ObservableCollection<Product> { 
                        new Product("갈비탕", 8, 9000),
                        new Product("한우라면", 7, 10000),
                        new Product("깍두기 볶음밥", 4, 10000),
                        new Product("한우라면", 1, 8000),
                        new Product("갈비탕", 2, 9000),
                        new Product("한우라면", 2, 8000),
                        new Product("한우라면", 1, 8000),
                        new Product("갈비탕", 1, 9000),
                        new Product("공기밥", 1, 1000)
                    }
                },
                new TableInfo { TableName = "본관 7", TableType = TableType.Set, RowIndex = 2, ColumnIndex = 2, 
                    Orders = new ObservableCollection<Product> {                     
                        new Product("갈비탕", 8, 9000),
                        new Product("한우라면", 7, 10000),
                        new Product("깍두기 볶음밥", 4, 10000),
                        new Product("한우라면", 1, 8000),
                        new Product("갈비탕", 2, 9000),
                        new Product("한우라면", 2, 8000),
                        new Product("한우라면", 1, 8000),
                        new Product("갈비탕", 1, 9000),
                        new Product("공기밥", 1, 1000)
                    }
                },
                new TableInfo { TableName = "본관 8", TableType = TableType.Set, RowIndex = 2, ColumnIndex = 4, 
                    Orders = new ObservableCollection<Product> { 
                        new Product("갈비탕", 8, 9000),
                        new Product("한우라면", 7, 10000),
                        new Product("깍두기 볶음밥", 4, 10000),
                        new Product("한우라면", 1, 8000),
                        new Product("갈비탕", 2, 9000),
                        new Product("한우라면", 2, 8000),
                        new Product("한우라면", 1, 8000),
                        new Product("갈비탕", 1, 9000),
                        new Product("공기밥", 1, 1000)
                    }
                },
                new TableInfo { TableName = "본관 9", RowIndex = 2, ColumnIndex = 6 },            
                new TableInfo { TableName = "본관 10", RowIndex = 2, ColumnIndex = 8 },
                new TableInfo { TableName = "본관 11", TableType = TableType.Order, RowIndex = 4, ColumnIndex = 0, 
                    Orders = new ObservableCollection<Product> { 
                        new Product("갈비탕", 8, 9000),
                        new Product("한우라면", 7, 10000),
                        new Product("깍두기 볶음밥", 4, 10000),
                        new Product("한우라면", 1, 8000),
                        new Product("갈비탕", 2, 9000),
                        new Product("한우라면", 2, 8000),
                        new Product("한우라면", 1, 8000),
                        new Product("갈비탕", 1, 9000),
                        new Product("공기밥", 1, 1000)
                    }
                },
                new TableInfo { TableName = "본관 12", TableType = TableType.Order, RowIndex = 4, ColumnIndex = 2, 
                    Orders = new ObservableCollection<Product> { 
                        new Product("갈비탕", 8, 9000),
                        new Product("한우라면", 7, 10000),
                        new Product("깍두기 볶음밥", 4, 10000),
                        new Product("한우라면", 1, 8000),
                        new Product("갈비탕", 2, 9000),
                        new Product("한우라면", 2, 8000),
                        new Product("한우라면", 1, 8000),
                        new Product("갈비탕", 1, 9000),
                        new Product("공기밥", 1, 1000)
                    }
                },
                new TableInfo { TableName = "본관 13", TableType = TableType.Order, RowIndex = 4, ColumnIndex = 4, 
                    Orders = new ObservableCollection<Product> { 
                        new Product("갈비탕", 8, 9000),
                        new Product("한우라면", 7, 10000),
                        new Product("깍두기 볶음밥", 4, 10000),
                        new Product("한우라면", 1, 8000),
                        new Product("갈비탕", 2, 9000),
                        new Product("한우라면", 2, 8000),
                        new Product("한우라면", 1, 8000),
                        new Product("갈비탕", 1, 9000),
                        new Product("공기밥", 1, 1000)
                    }
                },
                new TableInfo { TableName = "본관 14", TableType = TableType.Order, RowIndex = 4, ColumnIndex = 6, 
                    Orders = new ObservableCollection<Product> { 
                        new Product("갈비탕", 8, 9000),
                        new Product("한우라면", 7, 10000),
                        new Product("깍두기 볶음밥", 4, 10000),
                        new Product("한우라면", 1, 8000),
                        new Product("갈비탕", 2, 9000),
                        new Product("한우라면", 2, 8000),
                        new Product("한우라면", 1, 8000),
                        new Product("갈비탕", 1, 9000),
                        new Product("공기밥", 1, 1000)
                    }
                 },
                new TableInfo { TableName = "본관 15", TableType = TableType.Order , RowIndex = 4, ColumnIndex = 8,
                    Orders = new ObservableCollection<Product> { 
                        new Product("갈비탕", 8, 9000),
                        new Product("한우라면", 7, 10000),
                        new Product("깍두기 볶음밥", 4, 10000),
                        new Product("한우라면", 1, 8000),
                        new Product("갈비탕", 2, 9000),
                        new Product("한우라면", 2, 8000),
                        new Product("한우라면", 1, 8000),
                        new Product("갈비탕", 1, 9000),
                        new Product("공기밥", 1, 1000)
                    }
                },
                new TableInfo { TableName = "본관 30", RowIndex = 6, ColumnIndex = 0,TableType = TableType.Order }
            };
        }
    }
}
