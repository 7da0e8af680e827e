/*
 * Defines the channel settings shapes read from the API and maps two of them into the Channel
 * model that presenters use. ChannelRoot carries the shared colour, currency, auth and naming
 * fields. The API shapes add logo and contact data, and JsonProperty attributes rename some JSON
 * keys. ChannelMapper copies fields across, turns the API logo URL into a FilePath and keeps only
 * the first entry of a contact list.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Utilities
{
    public class ChannelRoot
    {
        public string id;
        public string name;
        public string domain;
        public string primaryColour;
        public string secondaryColour;
        public string tertiaryColour;
        public string isMicrosite;
        public string menuColour;
        public string menuTextColour;
        public string analysisTrackingId;
        public string currency;
        public string countryCode;
        public string stripeDonation;
        public string organisationName;
        public string customRegistrationUrl;
        public string customPasswordResetUrl;
        /// <summary>
        /// These two start as empty strings rather than null, so a mapping that does not copy them,
        /// such as the ProductChannelNetwork overload, leaves them empty.
        /// </summary>
        public string protectedChannel = "";
        public string userSingleProfile = "";
        public string thirdPartyAuth;
        public bool usersOwnedByPartner;
    }

    public class Channel : ChannelRoot
    {
        /// <summary>
        /// Built from the API logo URL by FilePath.FromApiUrl in ChannelMapper.
        /// </summary>
        public FilePath logoPath;
        public string insightsLogoUrl;
        public bool isDemographicRequired;
        public string commissionRate;

        // minimum commission fee that we will get paid, overrides commission rate in some cases
        // for example, if commission rate is .2%,  they sell a $20 subscription, then the commission will be $0.04
        // thus, if the minumum commission fee is set to $0.10, we will get $0.10 for that transaction.

        // if the top commission fee is in the cents, the commission rate will be N/A in the insights for that channel,
        // and we will just add together the total commission fees from the transactions

        public string fixedCommissionInCents;
        /// <summary>
        /// A single contact record; the mappers take the first entry of the API's contact list, or
        /// null when that list is null or empty.
        /// </summary>
        public ContactInfoData contactInfo;
    }

    public class ChannelNetwork : ChannelRoot
    {
        public ArtworkOptions logos;
        public string logo;
        public string logoUrl;
        public string insightsLogoUrl;
        public bool isDemographicRequired;
        public string commissionRate;
        /// <summary>
        /// The JSON key commissionFix is read into this field, which NetworkToPresenter copies
        /// unchanged into Channel.fixedCommissionInCents.
        /// </summary>
        [JsonProperty(PropertyName = "commissionFix")]
        public string fixedCommissionInCents;

        /// <summary>
        /// May hold several entries, but only the first reaches Channel.contactInfo.
        /// </summary>
        public List<ContactInfoData> contactInformation;
    }

    public class ProductChanData : ChannelRoot
    {
        public string logo;
        public string logoUrl;
        public ArtworkOptions logos;
        [JsonProperty(PropertyName = "insights_logo")]
        public string insightsLogoUrl;
        /// <summary>
        /// Read as a string here, while ProductChannelNetwork reads the same JSON key as a bool.
        /// </summary>
        [JsonProperty(PropertyName = "demographic_required")]
        public string isDemographicRequired;
        [JsonProperty(PropertyName = "contactInformation")]
        public List<ContactInfoData> contactData;
    }

    public class ProductChannelNetwork : ChannelRoot
    {
        public string logo;
        [JsonProperty(PropertyName = "insights_logo")]
        public string insightsLogoUrl;
        [JsonProperty(PropertyName = "demographic_required")]
        public bool isDemographicRequired;
        [JsonProperty(PropertyName = "contactInformation")]
        public List<ContactInfoData> contactData;
    }

    public class ContactInfoData
    {
        public string companyName;
        public string phoneNumber;
        public string email;
        public string copyrightStatement;
        public string address;
        public Coordinates geoLocation;
    }

    public static class ChannelMapper
    {
        /// <summary>
        /// Copies nearly every shared and channel field, but domain is not assigned, so it stays
        /// null on the result. The logo string, not logoUrl or logos, feeds the logo path. Example:
        /// contactInformation with two entries sets contactInfo to the first, and an empty list
        /// gives null.
        /// </summary>
        public static Channel NetworkToPresenter (ChannelNetwork nao)
        {
            return new Channel()
            {
                id = nao.id,
                name = nao.name,
                primaryColour = nao.primaryColour,
                secondaryColour = nao.secondaryColour,
                tertiaryColour = nao.tertiaryColour,
                isMicrosite = nao.isMicrosite,
                logoPath = FilePath.FromApiUrl(nao.logo),
                insightsLogoUrl = nao.insightsLogoUrl,
                isDemographicRequired = nao.isDemographicRequired,
                analysisTrackingId = nao.analysisTrackingId,
                menuColour = nao.menuColour,
                menuTextColour = nao.menuTextColour,
                commissionRate = nao.commissionRate,
                fixedCommissionInCents = nao.fixedCommissionInCents,
                contactInfo = nao.contactInformation != null && nao.contactInformation.Count > 0 ? nao.contactInformation[0] : null,
                protectedChannel = nao.protectedChannel,
                countryCode = nao.countryCode,
                currency = nao.currency,
                stripeDonation = nao.stripeDonation,
                userSingleProfile = nao.userSingleProfile,
                organisationName = nao.organisationName,
                customRegistrationUrl = nao.customRegistrationUrl,
                customPasswordResetUrl = nao.customPasswordResetUrl,
                usersOwnedByPartner = nao.usersOwnedByPartner,
                thirdPartyAuth = nao.thirdPartyAuth
            };
        }

        /// <summary>
        /// Copies a smaller set than the ChannelNetwork overload. Currency, country code,
        /// commission and auth fields are not set, so those strings stay null and
        /// usersOwnedByPartner stays false. protectedChannel and userSingleProfile keep their
        /// empty-string defaults.
        /// </summary>
        public static Channel NetworkToPresenter(ProductChannelNetwork nao)
        {
            return new Channel()
            {
                id = nao.id,
                name = nao.name,
                primaryColour = nao.primaryColour,
                secondaryColour = nao.secondaryColour,
                tertiaryColour = nao.tertiaryColour,
                isMicrosite = nao.isMicrosite,
                logoPath = FilePath.FromApiUrl(nao.logo),
                insightsLogoUrl = nao.insightsLogoUrl,
                isDemographicRequired = nao.isDemographicRequired,
                analysisTrackingId = nao.analysisTrackingId,
                menuColour = nao.menuColour,
                menuTextColour = nao.menuTextColour,
                contactInfo = nao.contactData != null && nao.contactData.Count > 0 ? nao.contactData[0] : null
            };
        }
    }
}
