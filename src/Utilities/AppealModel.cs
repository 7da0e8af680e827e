/*
 * Plain holder for one appeal, deserialized into the lists that FinancialApi.GetAppealsObservable
 * returns.
 */
namespace Utilities
{
    public class AppealModel
    {
        public string id;
        public string name;
        public string amount;
        public string siteId;
        public bool? isRecurring;
        public string feeType;
        public string bankAccountId;
        public string accountId;
    }
}
