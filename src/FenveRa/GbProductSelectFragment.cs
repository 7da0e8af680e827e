/*
 * Lets the user pick a product through three cascading spinners (category, sub-category, product),
 * then its options through up to four drop-downs and two free-text fields. Every part stays hidden
 * until GbProductSelectPresenter calls the matching populate or show method. Each pick goes back
 * to the presenter, which fills the next level and the product detail. Pressing Add to order
 * gathers the quantity, the free-text values and one option per option group. If any option is
 * chosen, it asks TalvevoApi whether that combination exists before calling presenter.addToOrder.
 * The arguments give a mode and, from a search, a product id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace FenveRa
{
    /// <summary>
    /// Picks a product (by category, from the favourites or as found by a search) and its options and quantity; the
    /// chosen options are checked with the server before the product goes on the shopping list.
    /// </summary>
    public class GbProductSelectFragment : BaseFragment, GbProductSelectPresenter.IView
    {
        const string MODE = "mode";
        const string PRODUCT_ID = "product_id";

        GbProductSelectPresenter presenter;
        GbProduct product;
        ProgressBar progressBar;
        TextView tvTitle, tvDetail;
        Choice category, subCategory, productChoice;
        /// <summary>
        /// dropDowns[i] pairs with product.optionGroups[i] when the order is built.
        /// </summary>
        readonly Choice[] dropDowns = new Choice[4];
        readonly EditText[] freeForms = new EditText[2];
        /// <summary>
        /// The attribute id for each free-text field, at the same index as in freeForms.
        /// </summary>
        readonly int[] freeFormIds = new int[2];
        Button btnFavourite, btnAdd;

        public static GbProductSelectFragment NewInstance(GbProductSelectPresenter.SelectMode mode, string productId)
        {
            var args = new Bundle();
            // The mode is stored as its enum name and read back with Enum.Parse.
            args.PutString(MODE, mode.ToString());
            args.PutString(PRODUCT_ID, productId);
            return new GbProductSelectFragment { Arguments = args };
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            presenter = new GbProductSelectPresenter(this, User.GetCurrentChannelId());
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var layout = new LinearLayout(Context);
            layout.AddView(tvTitle = new TextView(Context));
            layout.AddView(progressBar = new ProgressBar(Context) { Visibility = ViewStates.Gone });
            // The category, sub-category and product lists report only the picked index to the
            // presenter.
            category = new Choice(layout, (i, name) => presenter.onCategorySelected(i));
            subCategory = new Choice(layout, (i, name) => presenter.onSubCategorySelected(i));
            productChoice = new Choice(layout, (i, name) => presenter.onProductSelected(i));
            layout.AddView(tvDetail = new TextView(Context) { Visibility = ViewStates.Gone });
            layout.AddView(btnFavourite = new Button(Context) { Visibility = ViewStates.Gone });
            // product is read at click time; it is set by populateProductDetail.
            btnFavourite.Click += (s, e) => presenter.ToggleFavorite(User.getUserId(), product.productId.ToString());
            dropDowns[0] = new Choice(layout, presenter.onDropDown1Selected);
            dropDowns[1] = new Choice(layout, presenter.onDropDown2Selected);
            dropDowns[2] = new Choice(layout, presenter.onDropDown3Selected);
            // Picks in the fourth drop-down go to no callback; its value is only read when the
            // order is built.
            dropDowns[3] = new Choice(layout, (i, name) => { });
            for (var i = 0; i < freeForms.Length; i++)
            {
                layout.AddView(freeForms[i] = new EditText(Context) { Visibility = ViewStates.Gone });
            }
            // Stays disabled until the presenter calls enableFinishButton.
            layout.AddView(btnAdd = new Button(Context) { Text = "Add to order", Enabled = false });
            btnAdd.Click += (s, e) => addToOrder();
            return layout;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            var productId = Arguments.GetString(PRODUCT_ID);
            // A product id, as from a search, starts the presenter from that product; otherwise it
            // starts from the mode.
            if (productId != null)
            {
                presenter.init(productId);
            }
            else
            {
                presenter.Init(Enum.Parse<GbProductSelectPresenter.SelectMode>(Arguments.GetString(MODE)));
            }
        }

        void addToOrder()
        {
            // The first visible drop-down headed exactly "Quantity" gives the quantity; with none,
            // 1 is used.
            var quantity = dropDowns.FirstOrDefault(d => d.IsQuantity)?.Selected;
            // Only visible fields count, keyed by their attribute id: field 0 shown for id 12 with
            // text "Happy birthday" gives {12: "Happy birthday"}. Two visible fields with the same
            // id would make ToDictionary throw.
            var freeFormValues = Enumerable.Range(0, freeForms.Length).Where(i => freeForms[i].Visibility == ViewStates.Visible)
                .ToDictionary(i => freeFormIds[i], i => freeForms[i].Text);
            // Each option group is matched by name against its drop-down's selection, and
            // unmatched groups are dropped. For a Size group with Small (id 3) and Large (id 4),
            // with Large selected, the attribute is the group's id, "Large" and "4".
            var attributes = product.optionGroups.Select((group, i) => (group, option: group.options.Find(o => o.name == dropDowns[i].Selected)))
                .Where(x => x.option != null).Select(x => new GbProductAttribute { id = x.group.id, name = x.option.name, value = x.option.id.ToString() }).ToList();
            Action add = () => presenter.addToOrder(quantity == null ? 1 : int.Parse(quantity), freeFormValues);
            // With no options chosen there is nothing to check, so the product is added at once.
            if (attributes.Count == 0)
            {
                add();
                return;
            }
            showProgress();
            // Any success adds the product, whatever found holds; an error keeps it off the list
            // and shows why.
            TalvevoApi.checkIfProductExists(product.productId.ToString(), attributes).applySchedulers().Subscribe(found =>
            {
                hideProgress();
                add();
            }, e =>
            {
                hideProgress();
                showDefaultDialog("Not Available", "Sorry, this combination of options doesn't exist. Please choose others.");
            });
        }

        public void showProgress()
        {
            progressBar.Visibility = ViewStates.Visible;
        }

        public void hideProgress()
        {
            progressBar.Visibility = ViewStates.Gone;
        }

        public void enableFinishButton()
        {
            btnAdd.Enabled = true;
        }

        public void disableFinishButton()
        {
            btnAdd.Enabled = false;
        }

        public void populateCategoryDropdown(List<string> categories)
        {
            category.Show(categories, "Category");
        }

        public void populateSubCategoryDropdown(List<string> subCategories)
        {
            subCategory.Show(subCategories, "Sub-category");
        }

        public void populateProductDropdown(List<string> products)
        {
            productChoice.Show(products, "Product");
        }

        public void populateProductDetail(GbProduct product)
        {
            this.product = product;
            // Joins the non-empty name, description and size, one per line.
            tvDetail.Text = string.Join("\n", new[] { product.productName, product.description, product.size }.Where(s => !string.IsNullOrEmpty(s)));
            tvDetail.Visibility = ViewStates.Visible;
        }

        public void setSelectedCategoryName(string categoryName)
        {
            // Only the label changes, for example to "Category: Fruit"; the spinner keeps its
            // selection.
            category.Chose(categoryName);
        }

        public void setSelectedSubCategoryName(string subCategoryName)
        {
            subCategory.Chose(subCategoryName);
        }

        public void setSelectedProductName(string productName)
        {
            productChoice.Chose(productName);
        }

        public void hideCategoryDropdown()
        {
            category.Hide();
        }

        public void hideSubCategoryDropdown()
        {
            subCategory.Hide();
        }

        public void hideProductDropdown()
        {
            productChoice.Hide();
        }

        public void hideProductDetail()
        {
            tvDetail.Visibility = ViewStates.Gone;
        }

        public void hideDropDown1()
        {
            dropDowns[0].Hide();
        }

        public void hideDropDown2()
        {
            dropDowns[1].Hide();
        }

        public void hideDropDown3()
        {
            dropDowns[2].Hide();
        }

        public void hideDropDown4()
        {
            dropDowns[3].Hide();
        }

        public void showFreeFormField1(string header, int attributeId)
        {
            showFreeForm(0, header, attributeId);
        }

        public void showFreeFormField2(string header, int attributeId)
        {
            showFreeForm(1, header, attributeId);
        }

        void showFreeForm(int index, string header, int attributeId)
        {
            freeFormIds[index] = attributeId;
            freeForms[index].Hint = header;
            freeForms[index].Text = "";
            freeForms[index].Visibility = ViewStates.Visible;
        }

        public void hideFreeFormField1()
        {
            freeForms[0].Visibility = ViewStates.Gone;
        }

        public void hideFreeFormField2()
        {
            freeForms[1].Visibility = ViewStates.Gone;
        }

        public void setTitle(string title)
        {
            tvTitle.Text = title;
        }

        public void goToOrderPage()
        {
            // Returns to the shopping list by unwinding the back stack.
            GbOrderListFragment.ShowOrderPage((NavigationActivity)Activity);
        }

        public void ShowNotInFavouriteView(string prompt)
        {
            btnFavourite.Text = prompt;
            btnFavourite.Visibility = ViewStates.Visible;
        }

        public void ShowInFavouriteView(string prompt)
        {
            ShowNotInFavouriteView(prompt);
        }

        public void populateDropDown1(List<string> items, string header)
        {
            dropDowns[0].Show(items, header);
        }

        public void populateDropDown2(List<string> items, string header)
        {
            dropDowns[1].Show(items, header);
        }

        public void populateDropDown3(List<string> items, string header)
        {
            dropDowns[2].Show(items, header);
        }

        public void populateDropDown4(List<string> items, string header)
        {
            dropDowns[3].Show(items, header);
        }

        /// <summary>
        /// A labelled spinner; a choice list starts on a "Choose" line that picks nothing, a quantity list on its first number.
        /// </summary>
        class Choice : Java.Lang.Object, AdapterView.IOnItemSelectedListener
        {
            /// <summary>
            /// The row holding the label and spinner; it starts hidden and is what Show and Hide
            /// toggle.
            /// </summary>
            readonly LinearLayout layout;
            readonly TextView label;
            readonly Spinner spinner;
            readonly Action<int, string> picked;
            List<string> items = new List<string>();
            string header;

            public Choice(LinearLayout parent, Action<int, string> picked)
            {
                this.picked = picked;
                var context = parent.Context;
                parent.AddView(layout = new LinearLayout(context) { Visibility = ViewStates.Gone });
                layout.AddView(label = new TextView(context));
                layout.AddView(spinner = new Spinner(context) { OnItemSelectedListener = this });
            }

            /// <summary>
            /// Only a visible drop-down whose header is exactly "Quantity" counts.
            /// </summary>
            public bool IsQuantity => layout.Visibility == ViewStates.Visible && header == "Quantity";

            /// <summary>
            /// The spinner position of the first real item: a choice list has its "Choose" line at
            /// position 0, while a quantity list has none.
            /// </summary>
            int First => IsQuantity ? 0 : 1;

            /// <summary>
            /// Maps the spinner back to items. With items [S, M, L] under a "Choose" line, position
            /// 2 gives "M". The "Choose" line gives null unless items has exactly one entry, which
            /// then counts as chosen. For a quantity list [1, 2], position 1 gives "2".
            /// </summary>
            public string Selected => spinner.SelectedItemPosition >= First ? items[spinner.SelectedItemPosition - First] : items.Count == 1 ? items[0] : null;

            public void Show(List<string> items, string header)
            {
                this.items = items;
                this.header = label.Text = header;
                layout.Visibility = ViewStates.Visible;
                // A choice list gets a prompt built from its header, for example "Choose size" for
                // "Size".
                var shown = IsQuantity ? items : items.Prepend("Choose " + header.ToLowerInvariant()).ToList();
                spinner.Adapter = new SimpleSpinnerAdapter(layout.Context, shown.ToArray(), Color.Black);
                // Resets to the prompt, or to the first number in a quantity list.
                spinner.SetSelection(0);
            }

            public void Chose(string name)
            {
                label.Text = header + ": " + name;
            }

            public void Hide()
            {
                layout.Visibility = ViewStates.Gone;
            }

            public void OnItemSelected(AdapterView parent, View view, int position, long id)
            {
                // The "Choose" line reports nothing. A real pick restores the plain header and
                // reports the item's index in items and its name.
                if (position >= First)
                {
                    label.Text = header;
                    picked(position - First, items[position - First]);
                }
            }

            public void OnNothingSelected(AdapterView parent)
            {
            }
        }
    }
}
