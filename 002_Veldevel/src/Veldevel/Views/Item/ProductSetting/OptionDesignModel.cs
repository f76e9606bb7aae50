/*
 * Supplies fixed sample option data: each construction builds two observable lists of fifteen
 * ProductOptionModel entries, named with the strings shown and numbered 1 to 15. Entries 2 and 4
 * have OptionType 1 and the rest have 0. Nothing is loaded or shared between objects. The static
 * Instance property only runs the constructor, so each caller gets its own lists.
 */
using Veldevel.ViewModel;
using System.Collections.ObjectModel;

namespace Veldevel.Views.Item.ProductSetting
{
    public class OptionDesignModel
    {
        /// <summary>
        /// Returns a new object on every read, so two reads never share collections, and edits made
        /// through one are not seen through the other.
        /// </summary>
        public static OptionDesignModel Instance
        {
            get
            {
                return new OptionDesignModel();
            }
        }

        public OptionDesignModel()
        {
            // This one-entry detail list is attached only to the first option of OptionLoadList.
            // Every other option in either list keeps whatever OptionDetails value
            // ProductOptionModel gives it by default.
            ObservableCollection<ProductOptionDetailModel> details = new ObservableCollection<ProductOptionDetailModel>()
            {
                new ProductOptionDetailModel(){OptionDetailName = "테스트" }
            };

            this.OptionLoadList = new ObservableCollection<ProductOptionModel>()
            {
                new ProductOptionModel(){OptionName = "옵션명1", OptionType = 0, OptionDetails = details },
                new ProductOptionModel(){OptionName = "옵션명2", OptionType = 1 },
                new ProductOptionModel(){OptionName = "옵션명3", OptionType = 0 },
                new ProductOptionModel(){OptionName = "옵션명4", OptionType = 1 },
                new ProductOptionModel(){OptionName = "옵션명5", OptionType = 0 },
                new ProductOptionModel(){OptionName = "옵션명6", OptionType = 0 },
                new ProductOptionModel(){OptionName = "옵션명7", OptionType = 0 },
                new ProductOptionModel(){OptionName = "옵션명8", OptionType = 0 },
                new ProductOptionModel(){OptionName = "옵션명9", OptionType = 0 },
                new ProductOptionModel(){OptionName = "옵션명10", OptionType = 0 },
                new ProductOptionModel(){OptionName = "옵션명11", OptionType = 0 },
                new ProductOptionModel(){OptionName = "옵션명12", OptionType = 0 },
                new ProductOptionModel(){OptionName = "옵션명13", OptionType = 0 },
                new ProductOptionModel(){OptionName = "옵션명14", OptionType = 0 },
                new ProductOptionModel(){OptionName = "옵션명15", OptionType = 0 },
            };

            // Same names and types as OptionLoadList, but these are separate instances with no
            // details, so changing an entry here leaves its counterpart in the other list
            // unchanged.
            this.ProductOptions = new ObservableCollection<ProductOptionModel>()
            {
                new ProductOptionModel(){OptionName = "옵션명1", OptionType = 0},
                new ProductOptionModel(){OptionName = "옵션명2", OptionType = 1},
                new ProductOptionModel(){OptionName = "옵션명3", OptionType = 0},
                new ProductOptionModel(){OptionName = "옵션명4", OptionType = 1},
                new ProductOptionModel(){OptionName = "옵션명5", OptionType = 0},
                new ProductOptionModel(){OptionName = "옵션명6", OptionType = 0},
                new ProductOptionModel(){OptionName = "옵션명7", OptionType = 0},
                new ProductOptionModel(){OptionName = "옵션명8", OptionType = 0},
                new ProductOptionModel(){OptionName = "옵션명9", OptionType = 0},
                new ProductOptionModel(){OptionName = "옵션명10", OptionType = 0},
                new ProductOptionModel(){OptionName = "옵션명11", OptionType = 0},
                new ProductOptionModel(){OptionName = "옵션명12", OptionType = 0},
                new ProductOptionModel(){OptionName = "옵션명13", OptionType = 0},
                new ProductOptionModel(){OptionName = "옵션명14", OptionType = 0},
                new ProductOptionModel(){OptionName = "옵션명15", OptionType = 0},
            };
        }

        /// <summary>
        /// The class does not implement INotifyPropertyChanged, so assigning a whole new list
        /// raises no notification. Adding or removing items is still reported through
        /// ObservableCollection.
        /// </summary>
        public ObservableCollection<ProductOptionModel> OptionLoadList { get; set; }
        public ObservableCollection<ProductOptionModel> ProductOptions { get; set; }
    }
}
