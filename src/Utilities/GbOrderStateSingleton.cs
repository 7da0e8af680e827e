/*
 * Holds one process-wide order while it is being built: a list of items, each either a product
 * with a quantity or a free-text note, plus order-level attributes and the chosen store. Products
 * come in through addProduct. getOrderForApi flattens the list into a GbOrder, turning products
 * into order lines and joining the notes into one comment. clearData drops the instance, so the
 * next Instance access starts with an empty list and reloads the stored store choice.
 */
using System.Collections.Generic;
using System.Linq;
using DecoupledUtilities;
using FenveRa;
using Newtonsoft.Json;

namespace Utilities
{
    /// <summary>
    /// itemType decides which field counts: product items use productTuple as (product, quantity),
    /// and free-form items use freeformComment and carry (null, -1) in the tuple.
    /// </summary>
    public class GbOrderItem
    {
        public const int ITEM_TYPE_PRODUCT = 1;
        public const int ITEM_TYPE_FREEFORM = 2;

        public int itemType;
        public (GbProduct, int) productTuple; 
        public string freeformComment;
    }

    public class GbOrderStateSingleton
    {
        private static GbOrderStateSingleton instance;
        /// <summary>
        /// readonly fixes only the list reference, so callers can still add entries. getOrderForApi
        /// converts each entry with AttributeIdValue.FromAttributeNameId.
        /// </summary>
        public readonly List<AttributeNameId> extraAttributes = new List<AttributeNameId>();
        private List<GbOrderItem> orders;
        /// <summary>
        /// Item1's id is sent as storeId; setLocation replaces the tuple and getLocation returns
        /// it.
        /// </summary>
        private (LocatorResult, LocatorRegion) storetuple;

        private GbOrderStateSingleton()
        {
        }

        public static GbOrderStateSingleton Instance
        {
            get
            {
                // orders and storetuple are set here rather than in the constructor, so an
                // instance recreated after clearData also gets an empty list and the stored
                // preference again.
                if (instance == null)
                {
                    instance = new GbOrderStateSingleton();
                    instance.orders = new List<GbOrderItem>();
                    PreferencesHelperAndroid prefHelper = PreferencesHelperAndroid.getInstance();

                    // default store preference
                    instance.storetuple = prefHelper.getFavouriteStore();
                }

                return instance;
            }
        }

        /// <summary>
        /// Product items become order lines in list order and notes are joined into the comment.
        /// Items of any other type are ignored.
        /// </summary>
        public GbOrder getOrderForApi()
        {
            var order = new GbOrder()
            {
                userId = User.getUserId(),
                orderDetails = new List<GbProductOrder>(), 
                attributes = extraAttributes.Select(AttributeIdValue.FromAttributeNameId).ToList(),
                storeId = storetuple.Item1.id
            };

            var textFreeformComment = "";
            foreach (var or in orders)
            {
                if (or.itemType == GbOrderItem.ITEM_TYPE_PRODUCT)
                {
                    order.orderDetails.Add(new GbProductOrder()
                    {
                        productId = or.productTuple.Item1.productId,
                        quantity = or.productTuple.Item2,
                        attributes = or.productTuple.Item1.selectedAttributes,
                    });
                }
                else if (or.itemType == GbOrderItem.ITEM_TYPE_FREEFORM)
                {
                    // Every note ends with a newline: notes "A" and "B" give "A\nB\n", and with no
                    // notes the comment stays the empty string.
                    textFreeformComment += or.freeformComment + "\n";
                }
            }

            order.comment = textFreeformComment;

            return order;
        }

        public List<GbOrderItem> getOrders()
        {
            // ToList returns a new list holding the same item objects. Positions match those used
            // by removeOrderItem.
            return orders.ToList();
        }

        public (LocatorResult, LocatorRegion) getLocation()
        {
            return storetuple;
        }

        /// <summary>
        /// The product object is stored as given, and getOrderForApi reads its productId and
        /// selectedAttributes later.
        /// </summary>
        public void addProduct(GbProduct product, int quantity)
        {
            var order = new GbOrderItem()
            {
                itemType = GbOrderItem.ITEM_TYPE_PRODUCT,
                productTuple = (product, quantity),
                freeformComment = null
            };

            orders.Add(order);
        }

        public void addFreeformComment(string comment)
        {
            var order = new GbOrderItem()
            {
                itemType = GbOrderItem.ITEM_TYPE_FREEFORM,
                productTuple = (null, -1),
                freeformComment = comment
            };

            orders.Add(order);
        }

        public void removeOrderItem(int index)
        {
            // RemoveAt throws ArgumentOutOfRangeException for an index outside the list.
            orders.RemoveAt(index);
        }

        public void setLocation((LocatorResult, LocatorRegion) tuple)
        {
            storetuple = tuple;
        }

        public void clearData()
        {
            // Only the static reference is dropped, so code still holding the old instance keeps
            // its data.
            instance = null;
        }
    }
}
