/*
 * Order request body that getOrderForApi fills with the user, the store, the joined notes, the
 * order lines and the order-level attributes.
 */
using System.Collections.Generic;
using DecoupledUtilities;
namespace Utilities
{
    public class GbOrder
    {
        public string userId;
        public string comment;
        public string storeId;
        public List<GbProductOrder> orderDetails;
        public List<AttributeIdValue> attributes;
    }
}
