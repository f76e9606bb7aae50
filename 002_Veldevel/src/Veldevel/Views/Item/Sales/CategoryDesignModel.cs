/*
 * Builds one object whose public collections are filled with fixed, hard-coded sample entries for
 * categories, products, payment buttons, options and other payment types. Nothing is loaded or
 * computed: the constructor creates every collection from literals, and the static Instance
 * property hands out a freshly constructed object each time it is read. Many of the OrderMenuModel
 * lists describe button grids, where each entry carries its own ColumnIndex and RowIndex and a
 * MenuType that marks it as an empty cell, a navigator cell or, when left unset, the model's
 * default kind. The collections are independent of each other, so editing one never changes
 * another.
 */
using System.Collections.ObjectModel;
using Veldevel.ViewModel;
using Veldevel.ViewModel.Sales;

namespace Veldevel.Views.Item.Sales
{
    /// <summary>
    /// Holds no behaviour beyond its constructor; every property is non-null once construction
    /// finishes, though each has a public setter and can be replaced afterwards.
    /// </summary>
    public class CategoryDesignModel
    {
        /// <summary>
        /// Each read runs the full constructor again, so two reads return different objects with
        /// separate collections, and changes made through one are never visible through the other.
        /// </summary>
        public static CategoryDesignModel Instance
        {
            get { return new CategoryDesignModel(); }
        }

        //카테고리 리스트
        public ObservableCollection<OrderMenuModel> MenuCategoryItems { get; set; }
        /// <summary>
        /// Filled with the same eleven category names as CategorySortList and MenuCategoryItems1,
        /// but each list is built from its own new objects, so reordering or editing one leaves the
        /// others unchanged.
        /// </summary>
        public ObservableCollection<CategoryModel> CategoryList { get; set; }
        /// <summary>
        /// Despite the similar name, this holds CategoryModel entries, while MenuCategoryItems
        /// holds OrderMenuModel grid cells; the two are not kept in step.
        /// </summary>
        public ObservableCollection<CategoryModel> MenuCategoryItems1 { get; set; }
        
        //상품 리스트
        public ObservableCollection<ProductModel> ProductList { get; set; }
        /// <summary>
        /// Same content as CategoryList at construction, held in separate objects.
        /// </summary>
        public ObservableCollection<CategoryModel> CategorySortList { get; set; }
        /// <summary>
        /// Same content as ProductList at construction, held in separate objects.
        /// </summary>
        public ObservableCollection<ProductModel> ProductSortList { get; set; }
        /// <summary>
        /// A grid of ten cells, five columns by two rows.
        /// </summary>
        public ObservableCollection<OrderMenuModel> ProductItems { get; set; }
        /// <summary>
        /// A grid of six cells, three columns by two rows, unlike the five-column grids elsewhere
        /// in this class.
        /// </summary>
        public ObservableCollection<OrderMenuModel> PaymentItems { get; set; }
        /// <summary>
        /// The largest grid here: thirty cells over six rows of five columns.
        /// </summary>
        public ObservableCollection<OrderMenuModel> OptionItems { get; set; }
        /// <summary>
        /// A grid of ten cells, five columns by two rows, with only the first three named.
        /// </summary>
        public ObservableCollection<OrderMenuModel> OptionCategoryItems { get; set; }
        /// <summary>
        /// Fifteen option groups; only the first is given any detail entries.
        /// </summary>
        public ObservableCollection<ProductOptionModel> ProductOptionItems { get; set; }
        /// <summary>
        /// A grid of ten cells in which the first three entries share row 0.
        /// </summary>
        public ObservableCollection<OrderMenuModel> OptionList { get; set; }
        /// <summary>
        /// Eleven named payment types, with only the first given a UseFlag value.
        /// </summary>
        public ObservableCollection<OtherPayModel> OtherPayList { get; set; }
        /// <summary>
        /// Builds every collection in turn; the order of the steps does not matter because no
        /// collection reads from another.
        /// </summary>
        public CategoryDesignModel()
        {
            // Only the first entry sets UseFlag to 1; the other ten leave UseFlag at whatever
            // default CategoryModel gives it, so code that picks entries by UseFlag finds exactly
            // one here.
            CategoryList = new ObservableCollection<CategoryModel>
            {
                new CategoryModel {CategoryName = "시즌메뉴",UseFlag=1},
                new CategoryModel {CategoryName = "시즌메뉴1"},
                new CategoryModel {CategoryName = "시즌메뉴2"},
                new CategoryModel {CategoryName = "시즌메뉴3"},
                new CategoryModel {CategoryName = "시즌메뉴4"},
                new CategoryModel {CategoryName = "시즌메뉴5"},
                new CategoryModel {CategoryName = "시즌메뉴6"},
                new CategoryModel {CategoryName = "시즌메뉴7"},
                new CategoryModel {CategoryName = "시즌메뉴8"},
                new CategoryModel {CategoryName = "시즌메뉴9"},
                new CategoryModel {CategoryName = "시즌메뉴10"},
            };
            // Rebuilt from new CategoryModel objects rather than copied from CategoryList, so the
            // two lists never share an entry.
            CategorySortList = new ObservableCollection<CategoryModel>
            {
                new CategoryModel {CategoryName = "시즌메뉴",UseFlag=1},
                new CategoryModel {CategoryName = "시즌메뉴1"},
                new CategoryModel {CategoryName = "시즌메뉴2"},
                new CategoryModel {CategoryName = "시즌메뉴3"},
                new CategoryModel {CategoryName = "시즌메뉴4"},
                new CategoryModel {CategoryName = "시즌메뉴5"},
                new CategoryModel {CategoryName = "시즌메뉴6"},
                new CategoryModel {CategoryName = "시즌메뉴7"},
                new CategoryModel {CategoryName = "시즌메뉴8"},
                new CategoryModel {CategoryName = "시즌메뉴9"},
                new CategoryModel {CategoryName = "시즌메뉴10"},
            };
            // As with the category lists, only the first product sets UseFlag to 1 and the
            // remaining ten keep the model's default.
            ProductList = new ObservableCollection<ProductModel>
            {
                new ProductModel() {ProductName = "아메리카노",UseFlag=1},
                new ProductModel() {ProductName = "아메리카노1"},
                new ProductModel() {ProductName = "아메리카노2"},
                new ProductModel() {ProductName = "아메리카노3"},
                new ProductModel() {ProductName = "아메리카노4"},
                new ProductModel() {ProductName = "아메리카노5"},
                new ProductModel() {ProductName = "아메리카노6"},
                new ProductModel() {ProductName = "아메리카노7"},
                new ProductModel() {ProductName = "아메리카노8"},
                new ProductModel() {ProductName = "아메리카노9"},
                new ProductModel() {ProductName = "아메리카노10"},
            };
            // Built from separate ProductModel objects, so sorting or editing this list does not
            // touch ProductList.
            ProductSortList = new ObservableCollection<ProductModel>
            {
                new ProductModel() {ProductName = "아메리카노",UseFlag=1},
                new ProductModel() {ProductName = "아메리카노1"},
                new ProductModel() {ProductName = "아메리카노2"},
                new ProductModel() {ProductName = "아메리카노3"},
                new ProductModel() {ProductName = "아메리카노4"},
                new ProductModel() {ProductName = "아메리카노5"},
                new ProductModel() {ProductName = "아메리카노6"},
                new ProductModel() {ProductName = "아메리카노7"},
                new ProductModel() {ProductName = "아메리카노8"},
                new ProductModel() {ProductName = "아메리카노9"},
                new ProductModel() {ProductName = "아메리카노10"},
            };

            // A third independent copy of the category names, again with UseFlag set only on the
            // first entry.
            MenuCategoryItems1 = new ObservableCollection<CategoryModel>
            {
                new CategoryModel {CategoryName = "시즌메뉴",UseFlag=1},
                new CategoryModel {CategoryName = "시즌메뉴1"},
                new CategoryModel {CategoryName = "시즌메뉴2"},
                new CategoryModel {CategoryName = "시즌메뉴3"},
                new CategoryModel {CategoryName = "시즌메뉴4"},
                new CategoryModel {CategoryName = "시즌메뉴5"},
                new CategoryModel {CategoryName = "시즌메뉴6"},
                new CategoryModel {CategoryName = "시즌메뉴7"},
                new CategoryModel {CategoryName = "시즌메뉴8"},
                new CategoryModel {CategoryName = "시즌메뉴9"},
                new CategoryModel {CategoryName = "시즌메뉴10"},
            };

            // Cells are listed row by row, left to right, so an entry's position in the collection
            // equals RowIndex times 5 plus ColumnIndex; for example, the Navigator cell at column
            // 4, row 1 is element 1 × 5 + 4 = 9, the last one. Row 0 holds the five named cells
            // with MenuType left at its default, and row 1 holds four EmptySlot cells before the
            // Navigator.
            MenuCategoryItems = new ObservableCollection<OrderMenuModel>
            {
                new OrderMenuModel() {ItemName="세트메뉴", ColumnIndex=0 ,RowIndex=0},
                new OrderMenuModel() {ItemName="식사", ColumnIndex=1 ,RowIndex=0},
                new OrderMenuModel() {ItemName="주류", ColumnIndex=2 ,RowIndex=0},
                new OrderMenuModel() {ItemName="음료", ColumnIndex=3 ,RowIndex=0},
                new OrderMenuModel() {ItemName="제과", ColumnIndex=4 ,RowIndex=0},
                new OrderMenuModel() {ItemName="", ColumnIndex=0 ,RowIndex=1, MenuType = OrderMenuType.EmptySlot},
                new OrderMenuModel() {ItemName="", ColumnIndex=1 ,RowIndex=1, MenuType = OrderMenuType.EmptySlot},
                new OrderMenuModel() {ItemName="", ColumnIndex=2 ,RowIndex=1, MenuType = OrderMenuType.EmptySlot},
                new OrderMenuModel() {ItemName="", ColumnIndex=3 ,RowIndex=1, MenuType = OrderMenuType.EmptySlot},
                new OrderMenuModel() {ItemName="", ColumnIndex=4 ,RowIndex=1, MenuType = OrderMenuType.Navigator},
            };

            // MenuType is set apart from ItemName and Price: two cells here have a name and a
            // price yet are typed EmptySlot, and the unnamed cells still carry a Price of 10000,
            // so code that tells empty cells apart must test MenuType rather than the name. As in
            // MenuCategoryItems, the last cell (column 4, row 1, element 9) is the Navigator.
            ProductItems = new ObservableCollection<OrderMenuModel>
            {
                new OrderMenuModel() {ItemName="가족모듬전", Price = 24000, ColumnIndex=0 ,RowIndex=0},
                new OrderMenuModel() {ItemName="육전세트", Price = 17000, ColumnIndex=1 ,RowIndex=0, MenuType = OrderMenuType.EmptySlot},
                new OrderMenuModel() {ItemName="해물파전", Price = 10000, ColumnIndex=2 ,RowIndex=0},
                new OrderMenuModel() {ItemName="두부전", Price = 10000, ColumnIndex=3 ,RowIndex=0},
                new OrderMenuModel() {ItemName="", Price = 10000, ColumnIndex=4 ,RowIndex=0,MenuType = OrderMenuType.EmptySlot},
                new OrderMenuModel() {ItemName="호박전", Price = 10000, ColumnIndex=0 ,RowIndex=1},
                new OrderMenuModel() {ItemName="", Price = 10000, ColumnIndex=1 ,RowIndex=1,MenuType = OrderMenuType.EmptySlot},
                new OrderMenuModel() {ItemName="동태전", Price = 14000, ColumnIndex=2 ,RowIndex=1,MenuType = OrderMenuType.EmptySlot},
                new OrderMenuModel() {ItemName="혼술모듬전", Price = 14000, ColumnIndex=3 ,RowIndex=1},
                new OrderMenuModel() {ItemName="", Price = 10000, ColumnIndex=4 ,RowIndex=1, MenuType = OrderMenuType.Navigator},
            };

            // Position follows RowIndex times 3 plus ColumnIndex here; for example, the last entry
            // at column 2, row 1 is element 1 × 3 + 2 = 5. Every entry sets IconSource to a path
            // under /Resources/images, and the second and third entries use the same image file.
            PaymentItems = new ObservableCollection<OrderMenuModel>
            {
                new OrderMenuModel() {ItemName="신용카드", ColumnIndex=0 ,RowIndex=0, IconSource = "/Resources/images/ic_pay_card.png"},
                new OrderMenuModel() {ItemName="현금결제", ColumnIndex=1 ,RowIndex=0, IconSource = "/Resources/images/ic_pay_cash.png"},
                new OrderMenuModel() {ItemName="단순현금", ColumnIndex=2 ,RowIndex=0, IconSource = "/Resources/images/ic_pay_cash.png"},
                new OrderMenuModel() {ItemName="복합결제", ColumnIndex=0 ,RowIndex=1, IconSource = "/Resources/images/ic_pay_complex.png"},
                new OrderMenuModel() {ItemName="기타결제", ColumnIndex=1 ,RowIndex=1, IconSource = "/Resources/images/ic_pay_etc.png"},
                new OrderMenuModel() {ItemName="영수증 조회", ColumnIndex=2 ,RowIndex=1, IconSource = "/Resources/images/ic_pay_search.png"}
            };


            // Three named cells in row 0, columns 0 to 2, followed by seven EmptySlot cells that
            // fill out the five-by-two grid, so all ten column and row pairs appear exactly once.
            OptionCategoryItems = new ObservableCollection<OrderMenuModel>
            {
                new OrderMenuModel() {ItemName="기본옵션", ColumnIndex=0 ,RowIndex=0},
                new OrderMenuModel() {ItemName="유료옵션", ColumnIndex=1 ,RowIndex=0},
                new OrderMenuModel() {ItemName="무료옵션", ColumnIndex=2 ,RowIndex=0},
                new OrderMenuModel() {ItemName="", ColumnIndex=3 ,RowIndex=0, MenuType = OrderMenuType.EmptySlot},
                new OrderMenuModel() {ItemName="", ColumnIndex=4 ,RowIndex=0, MenuType = OrderMenuType.EmptySlot},
                new OrderMenuModel() {ItemName="", ColumnIndex=0 ,RowIndex=1, MenuType = OrderMenuType.EmptySlot},
                new OrderMenuModel() {ItemName="", ColumnIndex=1 ,RowIndex=1, MenuType = OrderMenuType.EmptySlot},
                new OrderMenuModel() {ItemName="", ColumnIndex=2 ,RowIndex=1, MenuType = OrderMenuType.EmptySlot},
                new OrderMenuModel() {ItemName="", ColumnIndex=3 ,RowIndex=1, MenuType = OrderMenuType.EmptySlot},
                new OrderMenuModel() {ItemName="", ColumnIndex=4 ,RowIndex=1, MenuType = OrderMenuType.EmptySlot}
            };

            // Each of the six rows is listed in full with five cells, so the thirty entries cover
            // every column and row pair once and the entry at RowIndex r, ColumnIndex c is element
            // r × 5 + c; for example, the cell at row 4, column 0 is element 20. Only the first
            // three entries set ItemID (1 to 3), only the first sets IsOptionChecked, and the
            // third is the only one typed Toggle. Rows 1, 3 and 5 are entirely EmptySlot. The row
            // 0 and row 2 entries set Cost, while the single named entry in row 4 sets Price
            // instead.
            OptionItems = new ObservableCollection<OrderMenuModel>
            {
                new OrderMenuModel() {ItemID = 1,ItemName = "HOT", Cost = 100, ColumnIndex=0 ,RowIndex=0, IsOptionChecked=true},
                new OrderMenuModel() {ItemID = 2,ItemName = "ICE", Cost = 0, ColumnIndex=1 ,RowIndex=0},
                new OrderMenuModel() {ItemID = 3,ItemName = "TEST", Cost = 0, ColumnIndex=2 ,RowIndex=0,MenuType = OrderMenuType.Toggle},
                new OrderMenuModel() {ItemName = "", ColumnIndex=3 ,RowIndex=0, MenuType = OrderMenuType.EmptySlot},
                new OrderMenuModel() {ItemName = "", ColumnIndex=4 ,RowIndex=0, MenuType = OrderMenuType.EmptySlot},
                new OrderMenuModel() {ItemName = "", ColumnIndex=0 ,RowIndex=1, MenuType = OrderMenuType.EmptySlot},
                new OrderMenuModel() {ItemName = "", ColumnIndex=1 ,RowIndex=1, MenuType = OrderMenuType.EmptySlot},
                new OrderMenuModel() {ItemName = "", ColumnIndex=2 ,RowIndex=1, MenuType = OrderMenuType.EmptySlot},
                new OrderMenuModel() {ItemName = "", ColumnIndex=3 ,RowIndex=1, MenuType = OrderMenuType.EmptySlot},
                new OrderMenuModel() {ItemName = "", ColumnIndex=4 ,RowIndex=1, MenuType = OrderMenuType.EmptySlot},

                new OrderMenuModel() {ItemName = "큰 얼음", Cost = 0, ColumnIndex=0 ,RowIndex=2},
                new OrderMenuModel() {ItemName = "작은 얼음", Cost = 0, ColumnIndex=1 ,RowIndex=2},
                new OrderMenuModel() {ItemName = "", ColumnIndex=2 ,RowIndex=2, MenuType = OrderMenuType.EmptySlot},
                new OrderMenuModel() {ItemName = "", ColumnIndex=3 ,RowIndex=2, MenuType = OrderMenuType.EmptySlot},
                new OrderMenuModel() {ItemName = "", ColumnIndex=4 ,RowIndex=2, MenuType = OrderMenuType.EmptySlot},
                new OrderMenuModel() {ItemName = "", ColumnIndex=0 ,RowIndex=3, MenuType = OrderMenuType.EmptySlot},
                new OrderMenuModel() {ItemName = "", ColumnIndex=1 ,RowIndex=3, MenuType = OrderMenuType.EmptySlot},
                new OrderMenuModel() {ItemName = "", ColumnIndex=2 ,RowIndex=3, MenuType = OrderMenuType.EmptySlot},
                new OrderMenuModel() {ItemName = "", ColumnIndex=3 ,RowIndex=3, MenuType = OrderMenuType.EmptySlot},
                new OrderMenuModel() {ItemName = "", ColumnIndex=4 ,RowIndex=3, MenuType = OrderMenuType.EmptySlot},

                new OrderMenuModel() {ItemName = "샷 추가", Price = 500, ColumnIndex=0 ,RowIndex=4},
                new OrderMenuModel() {ItemName = "", ColumnIndex=1 ,RowIndex=4, MenuType = OrderMenuType.EmptySlot},
                new OrderMenuModel() {ItemName = "", ColumnIndex=2 ,RowIndex=4, MenuType = OrderMenuType.EmptySlot},
                new OrderMenuModel() {ItemName = "", ColumnIndex=3 ,RowIndex=4, MenuType = OrderMenuType.EmptySlot},
                new OrderMenuModel() {ItemName = "", ColumnIndex=4 ,RowIndex=4, MenuType = OrderMenuType.EmptySlot},

                new OrderMenuModel() {ItemName = "", ColumnIndex=0 ,RowIndex=5, MenuType = OrderMenuType.EmptySlot},
                new OrderMenuModel() {ItemName = "", ColumnIndex=1 ,RowIndex=5, MenuType = OrderMenuType.EmptySlot},
                new OrderMenuModel() {ItemName = "", ColumnIndex=2 ,RowIndex=5, MenuType = OrderMenuType.EmptySlot},
                new OrderMenuModel() {ItemName = "", ColumnIndex=3 ,RowIndex=5, MenuType = OrderMenuType.EmptySlot},
                new OrderMenuModel() {ItemName = "", ColumnIndex=4 ,RowIndex=5, MenuType = OrderMenuType.EmptySlot},
            };

            // OptionType is either 0 or 1, with 1 used only on the second and fourth entries. Only
            // the first entry builds an OptionDetails collection, holding a single detail; the
            // other fourteen leave OptionDetails at whatever ProductOptionModel sets by default,
            // which may be null, so code reading details should not assume a collection is
            // present.
            ProductOptionItems = new ObservableCollection<ProductOptionModel>
            {
                new ProductOptionModel {OptionName = "옵션명1",OptionType = 0, OptionDetails = new ObservableCollection<ProductOptionDetailModel>{
                    new ProductOptionDetailModel{OptionDetailName = "테스트"}
                }},
                new ProductOptionModel {OptionName = "옵션명2",OptionType = 1},
                new ProductOptionModel {OptionName = "옵션명3",OptionType = 0},
                new ProductOptionModel {OptionName = "옵션명4",OptionType = 1},
                new ProductOptionModel {OptionName = "옵션명5",OptionType = 0},
                new ProductOptionModel {OptionName = "옵션명6",OptionType = 0},
                new ProductOptionModel {OptionName = "옵션명7",OptionType = 0},
                new ProductOptionModel {OptionName = "옵션명8",OptionType = 0},
                new ProductOptionModel {OptionName = "옵션명9",OptionType = 0},
                new ProductOptionModel {OptionName = "옵션명10",OptionType = 0},
                new ProductOptionModel {OptionName = "옵션명11",OptionType = 0},
                new ProductOptionModel {OptionName = "옵션명12",OptionType = 0},
                new ProductOptionModel {OptionName = "옵션명13",OptionType = 0},
                new ProductOptionModel {OptionName = "옵션명14",OptionType = 0},
                new ProductOptionModel {OptionName = "옵션명15",OptionType = 0}
            };

            // The first three entries sit side by side in row 0, in columns 0 to 2, instead of
            // being stacked; the second and third names begin with a leading space and a marker
            // character, which is part of the stored ItemName text. The remaining seven cells are
            // EmptySlot and fill the five-by-two grid.
            OptionList = new ObservableCollection<OrderMenuModel>
            {
                new OrderMenuModel() {ItemName = "[선택]선택옵션", ColumnIndex=0 ,RowIndex=0},
                new OrderMenuModel() {ItemName = " ㄴ 선택옵션1", ColumnIndex=1 ,RowIndex=0},
                new OrderMenuModel() {ItemName = " ㄴ 선택옵션2", ColumnIndex=2 ,RowIndex=0},
                new OrderMenuModel() {ItemName = "", ColumnIndex=3 ,RowIndex=0, MenuType = OrderMenuType.EmptySlot},
                new OrderMenuModel() {ItemName = "", ColumnIndex=4 ,RowIndex=0, MenuType = OrderMenuType.EmptySlot},
                new OrderMenuModel() {ItemName = "", ColumnIndex=0 ,RowIndex=1, MenuType = OrderMenuType.EmptySlot},
                new OrderMenuModel() {ItemName = "", ColumnIndex=1 ,RowIndex=1, MenuType = OrderMenuType.EmptySlot},
                new OrderMenuModel() {ItemName = "", ColumnIndex=2 ,RowIndex=1, MenuType = OrderMenuType.EmptySlot},
                new OrderMenuModel() {ItemName = "", ColumnIndex=3 ,RowIndex=1, MenuType = OrderMenuType.EmptySlot},
                new OrderMenuModel() {ItemName = "", ColumnIndex=4 ,RowIndex=1, MenuType = OrderMenuType.EmptySlot}
            };

            // Unlike the grid lists, these entries have no column or row values, so their order in
            // the collection is the only ordering they carry; only the first sets UseFlag to 1.
            OtherPayList = new ObservableCollection<OtherPayModel>
            {
                new OtherPayModel {OtherPayName ="서울페이", UseFlag=1},
                new OtherPayModel {OtherPayName ="카카오페이"},
                new OtherPayModel {OtherPayName ="배달의민족"},
                new OtherPayModel {OtherPayName ="요기요"},
                new OtherPayModel {OtherPayName ="쿠팡이츠"},
                new OtherPayModel {OtherPayName ="기타결제1"},
                new OtherPayModel {OtherPayName ="기타결제2"},
                new OtherPayModel {OtherPayName ="기타결제3"},
                new OtherPayModel {OtherPayName ="기타결제4"},
                new OtherPayModel {OtherPayName ="기타결제5"},
                new OtherPayModel {OtherPayName ="기타결제6"},
            };
        }


    }
}
