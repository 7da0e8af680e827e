/*
 * Field holders for a locator entry and its keywords. RegionLocatorResult has the same fields and
 * converts itself into a LocatorResult, so both kinds of result can be handled as one type.
 */
using System.Collections.Generic;

namespace Utilities
{
    public class LocatorResult
    {
        public string id;

        public string phone;

        public string name;

        public string contactPerson;

        public string email;

        public string address;

        public string detail;

        public string website;

        public List<LocatorKeyword> keywords;

        public string storeHours;

        public Coordinates geoLocation;
    }

    public class RegionLocatorResult
    {
        public string id;

        public string phone;

        public string name;

        public string contactPerson;

        public string email;

        public string address;

        public string detail;

        public string website;

        public List<LocatorKeyword> keywords;

        public string storeHours;

        public Coordinates geoLocation;

        /// <summary>
        /// Copies each field one by one, so a field added to both classes must also be added here
        /// or it is lost. The keywords list is shared by reference, not copied, so changes made
        /// through either object show in both.
        /// </summary>
        public LocatorResult convertToLocatorResult()
        {
            return new LocatorResult
            {
                id = id,
                phone = phone,
                name = name,
                contactPerson = contactPerson,
                email = email,
                address = address,
                detail = detail,
                website = website,
                storeHours = storeHours,
                keywords = keywords,
                geoLocation = geoLocation,
            };
        }
    }

    public class LocatorKeyword
    {
        public string keyword;
    }
}
