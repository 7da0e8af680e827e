/*
 * Plain data holders for account details; AccountModel is what AccountInfoPresenter reads and
 * sends, with extra values carried as UserAttribute entries keyed by numeric id.
 */
using System.Collections.Generic;

namespace Utilities
{
    public class AccountModel
    {
        public string userId;
        public string firstName;
        public string lastName;
        public string email;
        public List<UserAttribute> attributes;
    }

    public class AccountNumberModel
    {
        public bool onHold;
        public bool appAccess;
        public bool galraRoAccess;
        public string membershipNumber;
        public string membershipExpiry;
        public string galraRoAccessCode;
        public string galraRoExpiry;
    }

    public class UserAttribute
    {
        public int id;
        public string label;
        public string value;
    }
}
