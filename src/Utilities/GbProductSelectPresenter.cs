/*
 * Drives a product picker. It loads categories, subcategories and products from TalvevoApi, or
 * takes the user's favourites or a given product id, then loads the chosen product's details and
 * walks up to four numbered dropdowns. Option groups that have choices fill the dropdowns in turn,
 * each list narrowed to the combinations that still match earlier picks, and the dropdown after
 * the last group offers quantity; groups without choices become at most two free-text fields.
 * addToOrder turns the picks into attributes and hands the product to GbOrderStateSingleton.
 * Replies arrive through subscriptions, so fields such as favoriteProducts and selectedProduct can
 * be set well after the calls that request them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Subjects;
using DecoupledUtilities;

namespace Utilities
{
    public class GbProductSelectPresenter : BasePresenter
    {
        private const string TITLE_EMPTY_FAVOURITE_LIST = "Favourites List";
        private const string MESSAGE_EMPTY_FAVOURITE_LIST = "Sorry, there are no favourites in your list yet.";

        private IView view;
        private string channelId;
        /// <summary>
        /// Id of the favourite record, not the product id. Null or empty means the shown product is
        /// not a favourite, and ToggleFavorite branches on this.
        /// </summary>
        private string favouriteId;
        private List<GbCategory> currentCategories;
        private List<GbCategory> currentSubCategories;
        /// <summary>
        /// The product dropdown indexes into this list, which is filled from a subcategory or from
        /// the favourites reply. It is created up front so that Clear works on first use.
        /// </summary>
        private List<GbProduct> currentProducts = new List<GbProduct>();
        private List<GbFavouriteProduct> favoriteProducts;
        /// <summary>
        /// Copy of the shown product. Its optionGroups are trimmed after loading, and addToOrder
        /// may replace its productId.
        /// </summary>
        private GbProduct selectedProduct;
        /// <summary>
        /// Last id passed to populateProductDetails, so that a late favourites reply can check it
        /// again.
        /// </summary>
        private string shownProductId;
        /// <summary>
        /// Zero-based number of the dropdown that offers quantity, equal to the count of groups
        /// with choices: 0 means dropdown 1, and 2 means dropdown 3.
        /// </summary>
        private int quantityIndex;
        private List<ProductProperty> filterList1; // products after the first dropdown selected
        private List<ProductProperty> filterList2; // products after the second dropdown selected
        /// <summary>
        /// Set only once the option chain reaches a combination; while it is null, addToOrder sends
        /// the product with only its free-text values.
        /// </summary>
        private ProductProperty selectedCombination;

        public enum SelectMode
        {
            FromCategory,
            FromFavorite,
            FromKeywordSearch,
        }

        /// <summary>
        /// Dropdowns 1 to 4 are reused for the option-group chain and the quantity list. Each
        /// free-form field is shown with its option-group id.
        /// </summary>
        public interface IView : IBaseView, IProgressView
        {
            void enableFinishButton();
            void disableFinishButton();
            void populateCategoryDropdown(List<string> categories);
            void populateSubCategoryDropdown(List<string> subCategories);
            void populateProductDropdown(List<string> products);
            void populateProductDetail(GbProduct product);
            void setSelectedCategoryName(string categoryName);
            void setSelectedSubCategoryName(string subCategoryName);
            void setSelectedProductName(string productName);
            void hideCategoryDropdown();
            void hideSubCategoryDropdown();
            void hideProductDropdown();
            void hideProductDetail();
            void hideDropDown1();
            void hideDropDown2();
            void hideDropDown3();
            void hideDropDown4();
            void showFreeFormField1(string header, int attributeId);
            void showFreeFormField2(string header, int attributeId);
            void hideFreeFormField1();
            void hideFreeFormField2();
            void setTitle(string title);
            void goToOrderPage();
            void ShowNotInFavouriteView(string prompt);
            void ShowInFavouriteView(string prompt);
            void populateDropDown1(List<string> items, string header);
            void populateDropDown2(List<string> items, string header);
            void populateDropDown3(List<string> items, string header);
            void populateDropDown4(List<string> items, string header);
        }

        public GbProductSelectPresenter(IView view, string channelId)
        {
            this.view = view;
            this.channelId = channelId;
        }

        /// <summary>
        /// Favourites are requested in every mode, and only FromCategory also loads categories.
        /// FromFavorite fills the product dropdown from the favourites reply instead.
        /// </summary>
        public void Init(SelectMode mode)
        {
            FetchFavouriteProducts(mode);

            if (mode == SelectMode.FromCategory)
            {
                FromCategoryInit();
            }
        }

        private void FromCategoryInit()
        {
            view.setTitle("Select a Product");

            view.showProgress();
            // The reply replaces currentCategories and hides the lower levels before listing
            // names. An error only hides the progress indicator.
            TalvevoApi.getCategoryObs(channelId)
                .applySchedulers()
                .Subscribe(categories =>
                {
                    currentCategories = categories;
                    view.hideProductDropdown();
                    view.hideSubCategoryDropdown();
                    HideProductDetailWidgets();

                    List<string> categoryNameList = categories.Select(c => c.categoryName).ToList();
                    view.populateCategoryDropdown(categoryNameList.ToList());

                    // auto-click the dropdown if there is only one option
                    if (categoryNameList.Count == 1)
                    {
                        onCategorySelected(0);
                    }

                    view.hideProgress();
                }, error => view.hideProgress());
        }

        /// <summary>
        /// Entry point for a known product id: the three selection dropdowns are hidden and the
        /// details load directly.
        /// </summary>
        public void init(string productId)
        {
            FetchFavouriteProducts(SelectMode.FromKeywordSearch);

            view.setTitle("Select Product Details");
            view.hideCategoryDropdown();
            view.hideSubCategoryDropdown();
            view.hideProductDropdown();

            populateProductDetails(productId);
        }

        public void onCategorySelected(int selectedIndex)
        {
            view.hideProductDropdown();
            HideProductDetailWidgets();

            // The index is turned into a category id, and the loop then matches categories by that
            // id, so with duplicate ids each match refills the subcategory dropdown.
            var categoryId = currentCategories[selectedIndex].categoryId;
            view.setSelectedCategoryName(currentCategories[selectedIndex].categoryName);

            // Update relevant subcategories
            foreach (var category in currentCategories)
            {
                if (category.categoryId == categoryId)
                {
                    currentSubCategories = category.childCategories;
                    var subCategoryNameList = category.childCategories.Select(sc => sc.categoryName).ToList();
                    view.populateSubCategoryDropdown(subCategoryNameList.ToList());

                    // auto-click the dropdown if there is only one option
                    if (category.childCategories.Count == 1)
                    {
                        onSubCategorySelected(0);
                    }
                }
            }
        }

        public void onSubCategorySelected(int selectedIndex)
        {
            HideProductDetailWidgets();
            view.setSelectedSubCategoryName(currentSubCategories[selectedIndex].categoryName);
            view.showProgress();
            // The subcategory id, as text, is the query. The reply replaces currentProducts in
            // place and may auto-select the only product.
            TalvevoApi.getProductObs(currentSubCategories[selectedIndex].categoryId.ToString())
                .applySchedulers()
                .Subscribe(products =>
                {
                    currentProducts.Clear();
                    currentProducts.AddRange(products);
                    var productNameList = products.Select(p => p.productName).ToList();
                    view.populateProductDropdown(productNameList.ToList());
                    view.hideProgress();

                    // auto-click the dropdown if there is only one option
                    if (products.Count == 1)
                    {
                        onProductSelected(0);
                    }
                }, error => view.hideProgress());
        }

        /// <summary>
        /// The index refers to currentProducts, so it must come from the dropdown last filled from
        /// that list.
        /// </summary>
        public void onProductSelected(int selectedIndex)
        {
            view.setSelectedProductName(currentProducts[selectedIndex].productName);
            populateProductDetails(currentProducts[selectedIndex].productId.ToString());
        }

        /// <summary>
        /// Keeps the combinations that hold the chosen option for the chosen group and lists the
        /// next group's option names among them. For example, with combinations {1:"10",9:"90"},
        /// {1:"10",9:"91"} and {1:"11",9:"90"}, picking group "1" and option "10" keeps the first
        /// two and returns the names of options 90 and 91.
        /// </summary>
        private List<string> filterCombinations(List<ProductProperty> propertyList, GbOptionGroup nextOptionGroup, out List<ProductProperty> filteredList, string selectedVariantId, string selectedOptionId)
        {
            filteredList = propertyList.Where(combination =>
                combination.attributes.Exists(attr => attr.id.ToString() == selectedVariantId && attr.value == selectedOptionId)
            ).ToList();

            // One name per kept combination, deduplicated in first-seen order. A value with no
            // matching option gives a null name.
            return filteredList.Select(property => property.attributes.Find(attr => attr.id == nextOptionGroup.id))
                .Select(filteredAttr => nextOptionGroup.options.Find(opt => opt.id.ToString() == filteredAttr.value)?.name)
                .Distinct().ToList();
        }

        private void populateProductDetails(string productId)
        {
            view.showProgress();
            // This check reads favoriteProducts, which FetchFavouriteProducts fills
            // asynchronously; when that reply arrives later, it checks the shown product again.
            shownProductId = productId;
            if (ProductIsInFavouriteList(productId))
            {
                // The favourite record id from the cached list is kept for a later removal.
                var favourite = favoriteProducts.First((p) => p.productId.ToString() == productId);
                favouriteId = favourite.id;
                view.ShowInFavouriteView("Remove from Favourites");
            }
            else
            {
                favouriteId = null;
                view.ShowNotInFavouriteView("Set as Favourite Product");
            }

            TalvevoApi.getProductDetailObs(productId)
                .applySchedulers()
                .Subscribe(productItem =>
                {
                    // Works on a copy, so the trimming of optionGroups and the productId change in
                    // addToOrder happen on the presenter's own object.
                    var product = new GbProduct(productItem);
                    HideProductDetailWidgets();

                    selectedProduct = product;
                    // Choices made for an earlier product don't carry over to this one.
                    selectedCombination = null;
                    filterList1 = null;
                    filterList2 = null;

                    view.populateProductDetail(product);
                    view.hideProgress();

                    if (selectedProduct.optionGroups.Any())
                    {
                        // Groups without options are free-text fields, and only the first two are
                        // shown, each with its group id.
                        var freeFormOptions = selectedProduct.optionGroups
                            .FindAll(optGroup => optGroup.options == null || optGroup.options.Count == 0);

                        if (freeFormOptions == null || freeFormOptions.Count == 0)
                        {
                            view.hideFreeFormField1();
                            view.hideFreeFormField2();
                        }
                        else if (freeFormOptions.Count == 1)
                        {
                            var freeFormOption = freeFormOptions[0];
                            view.showFreeFormField1(freeFormOption.name, freeFormOption.id);
                        }
                        else if (freeFormOptions.Count >= 2)
                        {
                            var freeFormOption1 = freeFormOptions[0];
                            var freeFormOption2 = freeFormOptions[1];
                            view.showFreeFormField1(freeFormOption1.name, freeFormOption1.id);
                            view.showFreeFormField2(freeFormOption2.name, freeFormOption2.id);
                        }

                        // Dropping the free-text groups makes optionGroups positions 0, 1 and 2
                        // match dropdowns 1, 2 and 3. For example, Colour (4 options), Note (none)
                        // and Size (3) shows Note as free text, leaves Colour and Size, and sets
                        // quantityIndex to 2.
                        selectedProduct.optionGroups = selectedProduct.optionGroups
                            .Where(optGroup => optGroup.options != null && optGroup.options.Count > 0)
                            .ToList();

                        quantityIndex = selectedProduct.optionGroups.Count();

                        // If every group is free text, dropdown 1 is the quantity, as with no
                        // option groups.
                        if (quantityIndex == 0)
                        {
                            view.populateDropDown1(TextConstants.QUANTITY_LIST.Clone(), "Quantity");
                            return;
                        }

                        // Dropdown 1 lists every option of the first group unfiltered, since no
                        // earlier pick narrows it.
                        var optionList = selectedProduct.optionGroups[0].options.Select(opt => opt.name).ToList();
                        var optionGroupName = selectedProduct.optionGroups[0].name;
                        view.populateDropDown1(optionList.ToList(), optionGroupName);

                        if (optionList.Count == 1)
                        {
                            onDropDown1Selected(0, "");
                        }

                        view.disableFinishButton();
                    }
                    else
                    {
                        // With no option groups, dropdown 1 is the quantity and no combination is
                        // selected.
                        quantityIndex = 0;
                        view.populateDropDown1(TextConstants.QUANTITY_LIST.Clone(), "Quantity");
                    }
                }, error => view.hideProgress());
        }

        /// <summary>
        /// index is the position in the first group's options. Dropdowns 3 and 4 are hidden because
        /// a new first pick invalidates later ones.
        /// </summary>
        public void onDropDown1Selected(int index, string id)
        {
            view.hideDropDown3();
            view.hideDropDown4();

            if (selectedProduct.optionGroups.Count() > 1)
            {
                // Stores the combinations matching the first pick in filterList1 and lists the
                // second group's names still available.
                List<string> nextList = filterCombinations(
                    selectedProduct.combinations,
                    selectedProduct.optionGroups[1],
                    out filterList1,
                    selectedProduct.optionGroups[0].id.ToString(),
                    selectedProduct.optionGroups[0].options[index].id.ToString());

                view.populateDropDown2(nextList.ToList(), selectedProduct.optionGroups[1].name);

                view.disableFinishButton();

                if (nextList.Count == 1)
                {
                    onDropDown2Selected(0, nextList[0]);
                }
            }
            else
            {
                // With a single group, the combination at the option's index is taken and quantity
                // moves to dropdown 2.
                if (selectedProduct.combinations.IsNotNullOrEmpty())
                {
                    selectedCombination = selectedProduct.combinations[index];
                    view.populateDropDown2(TextConstants.QUANTITY_LIST.Clone(), "Quantity");
                }

                view.enableFinishButton();
            }
        }

        /// <summary>
        /// id is an option name, as the auto-select passes nextList[0], so the option id is looked
        /// up by name in the second group.
        /// </summary>
        public void onDropDown2Selected(int index, string id)
        {
            view.hideDropDown4();

            if (selectedProduct.optionGroups.Count() > 2)
            {
                string selectedOptionId = "";
                try
                {
                    // When no option has that name, Find returns null and the .id access throws;
                    // the catch then leaves selectedOptionId as the empty string.
                    selectedOptionId = selectedProduct.optionGroups[1].options.Find(attr => attr.name == id).id.ToString();
                }
                catch (NullReferenceException ex)
                {
                    Console.WriteLine(ex.Message);
                }

                // Narrows filterList1 rather than all combinations, so both earlier picks apply.
                List<string> nextList = filterCombinations(
                    filterList1,
                    selectedProduct.optionGroups[2],
                    out filterList2,
                    selectedProduct.optionGroups[1].id.ToString(),
                    selectedOptionId);

                view.populateDropDown3(nextList.ToList(), selectedProduct.optionGroups[2].name);
                view.disableFinishButton();

                if (nextList.Count == 1)
                {
                    onDropDown3Selected(0, nextList[0]);
                }
            }
            else
            {
                // With two groups, the combination is taken from filterList1 at the picked index
                // and quantity goes to dropdown 3.
                if (filterList1.IsNotNullOrEmpty())
                {
                    selectedCombination = filterList1[index];
                    view.populateDropDown3(TextConstants.QUANTITY_LIST.Clone(), "Quantity");
                }

                view.enableFinishButton();
            }
        }

        public void onDropDown3Selected(int index, string id)
        {
            // filterList2 is only set when a third group exists. Otherwise it is null, and dropdown 4
            // is not shown.
            if (filterList2.IsNotNullOrEmpty())
            {
                if (selectedProduct.optionGroups.Count > 2)
                {
                    // The third pick is matched by name, like the second, and the first
                    // combination that survives becomes the selection.
                    string variantId = selectedProduct.optionGroups[2].id.ToString();
                    string optionId = "";
                    try
                    {
                        optionId = selectedProduct.optionGroups[2].options.Find(attr => attr.name == id).id.ToString();
                    }
                    catch (NullReferenceException ex)
                    {
                        Console.WriteLine(ex.Message);
                    }
                    List<ProductProperty> filteredList = filterList2.Where(combination =>
                        combination.attributes.Exists(
                            attr => attr.id.ToString() == variantId && attr.value == optionId)
                        ).ToList();

                    if (filteredList.Count > 0)
                    {
                        selectedCombination = filteredList[0];
                    }
                    else
                    {
                        selectedCombination = filterList2[index];  // fallback in case you cannot find it
                    }
                }

                view.populateDropDown4(TextConstants.QUANTITY_LIST.Clone(), "Quantity");
            }

            view.enableFinishButton();
        }

        /// <summary>
        /// Tells the view which dropdown's value is the quantity.
        /// </summary>
        public int getQuantityDropdownIndex()
        {
            return quantityIndex;
        }

        /// <summary>
        /// freeFormDict maps option-group ids to typed text. Without a combination or any text, the
        /// product is added with its attributes and productId unchanged.
        /// </summary>
        public void addToOrder(int quantity, Dictionary<int, string> freeFormDict = null)
        {
            // A product without a combination still keeps the text typed in its free-text fields.
            if (selectedCombination != null || freeFormDict?.Count > 0)
            {
                List<GbProductAttribute> selectedAttributes = (selectedCombination?.attributes ?? new List<GbProductAttribute>())
                    .Select(attr =>
                {
                    // Finds the group by attr.id and the option by attr.value to set the display
                    // name. This writes into attribute objects shared with the product's
                    // combinations.
                    var value = selectedProduct.optionGroups.Find(optGrp => optGrp.id == attr.id).options.Find(opt => opt.id.ToString() == attr.value);
                    attr.name = value.name;

                    return attr;
                }).ToList();

                if (freeFormDict != null && freeFormDict.Count > 0)
                {
                    foreach (var entry in freeFormDict)
                    {
                        // Empty fields are skipped.
                        if (!string.IsNullOrEmpty(entry.Value))
                        {
                            selectedAttributes.Add(new GbProductAttribute()
                            {
                                id = entry.Key,
                                name = entry.Value,
                                value = entry.Value
                            });
                        }
                    }
                }

                selectedProduct.selectedAttributes = selectedAttributes;
                if (selectedCombination != null)
                {
                    // The order line then points at the combination's own product id, so "1234"
                    // becomes 1234. int.Parse throws on text that is not a number.
                    selectedProduct.productId = int.Parse(selectedCombination.productId);
                }
            }

            // The presenter's product object itself is stored, so later edits to it reach the
            // order.
            GbOrderStateSingleton.Instance.addProduct(selectedProduct, quantity);

            view.goToOrderPage();
        }

        /// <summary>
        /// favouriteId picks the direction. Each branch updates favouriteId and the prompt only
        /// when its reply arrives.
        /// </summary>
        public void ToggleFavorite(string userId, string productId)
        {
            if (favouriteId.IsNotNullOrEmpty())
            {
                RemoveFromFavorite(favouriteId);
            }
            else
            {
                AddIntoFavorite(userId, productId);
            }
        }

        private void AddIntoFavorite(string userId, string productId)
        {
            TalvevoApi.AddProductIntoFavorite(userId, productId)
                .applySchedulers()
                .Subscribe(result =>
                {
                    favouriteId = result.id;
                    view.ShowInFavouriteView("Remove from Favourites");
                });
        }

        private void RemoveFromFavorite(string id)
        {
            TalvevoApi.RemoveProductFromFavorite(id)
                .applySchedulers()
                .Subscribe((unit) =>
                {
                    favouriteId = null;
                    view.ShowNotInFavouriteView("Set as Favourite Product");
                });
        }

        /// <summary>
        /// The reply always refreshes favoriteProducts, and only FromFavorite mode turns it into
        /// the product dropdown.
        /// </summary>
        private void FetchFavouriteProducts(SelectMode mode)
        {
            var isFavoriteSelect = mode == SelectMode.FromFavorite;
            if (isFavoriteSelect)
            {
                view.setTitle("Select a Product");
            }

            view.showProgress();
            TalvevoApi.GetFavouriteProducts(User.getUserId())
                .applySchedulers()
                .Subscribe(products =>
                {
                    favoriteProducts = products;
                    // A product shown before this reply arrived is checked again.
                    if (ProductIsInFavouriteList(shownProductId))
                    {
                        favouriteId = products.First((p) => p.productId.ToString() == shownProductId).id;
                        view.ShowInFavouriteView("Remove from Favourites");
                    }

                    if (isFavoriteSelect)
                    {
                        view.hideProgress();
                        view.hideCategoryDropdown();
                        view.hideSubCategoryDropdown();
                        HideProductDetailWidgets();

                        if (products.IsNullOrEmpty())
                        {
                            view.showDefaultDialog(TITLE_EMPTY_FAVOURITE_LIST, MESSAGE_EMPTY_FAVOURITE_LIST);
                        }
                        else
                        {
                            // Favourites replace currentProducts so that onProductSelected indexes
                            // into them.
                            currentProducts.Clear();
                            currentProducts.AddRange(products);
                            var productNameList = products.Select(p => p.productName).ToList();
                            view.populateProductDropdown(productNameList.ToList());

                            // auto-click the dropdown if there is only one option
                            if (products.Count == 1)
                            {
                                onProductSelected(0);
                            }
                        }
                    }
                }, error => view.hideProgress());
        }

        /// <summary>
        /// Returns false while the cache is empty or not yet loaded. Ids are compared as text, so a
        /// null productId matches nothing.
        /// </summary>
        private bool ProductIsInFavouriteList(string productId)
        {
            if (favoriteProducts.IsNullOrEmpty())
            {
                return false;
            }

            return favoriteProducts.Any((p) => p.productId.ToString() == productId);
        }

        /// <summary>
        /// Returns the detail area to its empty state, with the finish button disabled, before new
        /// data fills it.
        /// </summary>
        private void HideProductDetailWidgets()
        {
            view.hideProductDetail();
            view.disableFinishButton();
            view.hideDropDown1();
            view.hideDropDown2();
            view.hideDropDown3();
            view.hideDropDown4();
            view.hideFreeFormField1();
            view.hideFreeFormField2();
        }
    }
}
