/*
 * Declares the data shapes for JSON payloads exchanged with a backend API, plus one mapper that
 * turns raw search results into display items. Most types are plain public fields or properties
 * with no logic. Where wire names differ from member names, Newtonsoft JsonProperty attributes
 * bridge the gap. Naming style varies by type: snake_case members match snake_case keys directly,
 * and camelCase members match camelCase keys. SearchItemMapper is the only code with behaviour: it
 * reads a SearchItemResult together with a list of known channel partner ids and builds a
 * SearchItem.
 */
using System;
using System.Collections.Generic;

namespace Utilities
{
    public class UserAddressData
    {
        /// <summary>
        /// The list sits under an "addresses" member, so a payload must wrap its entries in that
        /// key to fill this object.
        /// </summary>
        public List<UserAddress> addresses { get; set; }
    }

    public class UserAddress
    {
        public string id { get; set; }
        public string user_id { get; set; }
        public string street_line_one { get; set; }
        public string street_line_two { get; set; }
        public string city { get; set; }
        public string suburb { get; set; }
        public string country_id { get; set; }
        public string address_type_id { get; set; }
    }

    public class AddressObjectData
    {
        public int id { get; set; }
        public string name { get; set; }
        public string description { get; set; }
    }

    /// <summary>
    /// The list sits under a "data" member; AddressObjectData entries carry an integer id, unlike
    /// UserAddress, whose id is a string.
    /// </summary>
    public class AddressObjectDataList
    {
        public List<AddressObjectData> data { get; set; }
    }

    public class Entitlements
    {
        public int id { get; set; }
        public int entitlementId { get; set; }
        public int typeId { get; set; }
        public string title { get; set; }
        public Posters posters { get; set; }
    }

    /// <summary>
    /// episodeThumbTypeId is nullable, so a row without that value stays null rather than reading
    /// as 0.
    /// </summary>
    public class CarouselRow
    {
        public string heading;
        public string link;
        public int position;
        public string type;
        public string carouselType;
        public int? episodeThumbTypeId;
    }

    public class BannerRow
    {
        public CarouselPosters posters;
        public CarouselImage carouselImage;
    }

    /// <summary>
    /// Adds only seasonId to the poster and image pair inherited from BannerRow.
    /// </summary>
    public class MarketingCarouselRow : BannerRow
    {
        public string seasonId;
    }

    public class MarketingArtwork
    {
        public string retina;
        public string mobile;
    }

    public class CarouselItem
    {
        public string seasonId;
        public string title;
        public int typeId;
        public Posters posters;
        public string channel_partner_id;
    }

    /// <summary>
    /// Adds no members; it exists as a separate type so carousel members can declare it while
    /// keeping the Posters shape.
    /// </summary>
    public class CarouselPosters : Posters
    {

    }

    public class CarouselArtwork
    {
        public CarouselPosters posters;
    }

    /// <summary>
    /// Reuses CarouselRow for both the movie and the season row under one heading.
    /// </summary>
    public class GenreCarouselRow
    {
        public string heading;
        public CarouselRow movies;
        public CarouselRow seasons;
    }

    public class Country
    {
        public string id;
        public string name;
        public List<State> states;
    }

    public class State
    {
        public string id;
        public string state;
    }

    /// <summary>
    /// Nests CountryNew, which has only id and name, unlike Country, which also carries its list of
    /// states.
    /// </summary>
    public class CountryId
    {
        public CountryNew country;
        public string state;
    }

    public class CountryNew
    {
        public string id;
        public string name;
    }

    public class ChannelData
    {
        public int id;
        public string name;
        public string domain;
        public string primaryColour;
        public string secondaryColour;
        public string tertiaryColour;
        public string stylesheet;
        public bool usersOwnedByPartner;
        /// <summary>
        /// Held as a string, unlike usersOwnedByPartner above, so it keeps whatever text the
        /// payload supplies.
        /// </summary>
        public string isMicrosite;
        public int homePageType;
        public string homepageColour;
        public string homepage_body;
        public string logo;
        public string menuColour;
        public string menuTextColour;
        public string customRegistrationUrl;
        public string customPasswordResetUrl;
    }

    /// <summary>
    /// Extends the base channel fields with sites, contact entries and display text.
    /// </summary>
    public class OrgChannelData : ChannelData
    {
        public List<OrgSite> sites;
        public string welcomeMessage;
        public string masterButtonName;
        public string displayName;
        public string searchTags;
        public List<ContactInfoData> contactInformation;
    }

    public class OrgSite
    {
        public string id;
        public string siteName;
        public string address;
    }

    public class CustomerChannelData
    {
        public int id;
        public string email;
        public List<SingleChannelData> channels;
    }

    public class SingleChannelData
    {
        public string name;
        public string id;
        /// <summary>
        /// The JSON key "logo" fills thumb. Renaming the field leaves the wire format unchanged,
        /// but editing PropertyName changes which key is read.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "logo")]
        public string thumb;
        /// <summary>
        /// The JSON key "primaryColour" fills colour.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "primaryColour")]
        public string colour;
    }

    /// <summary>
    /// Base for the movie, episode and minimedia history entries; each subclass adds just its own
    /// id field and has a matching wrapper list.
    /// </summary>
    public class ViewingHistoryItem
    {
        public string watchedAt;
        public Posters posters;
        public string name;
    }

    public class MovieHistoryFields : ViewingHistoryItem
    {
        public string movieId;
    }

    public class MovieHistory
    {
        public List<MovieHistoryFields> movieHistory;
    }

    public class EpisodeHistoryFields : ViewingHistoryItem
    {
        public string episodeId;
    }

    public class EpisodeHistory
    {
        public List<EpisodeHistoryFields> episodeHistory;
    }

    public class MinimediaHistoryFields : ViewingHistoryItem
    {
        public string minimediaId;
    }

    public class MinimediaHistory
    {
        public List<MinimediaHistoryFields> minimediaHistory;
    }

    public class Genre
    {
        public string id;
        public string name;
        public string translation;
    }

    public class MovieTranslationList
    {
        public List<MovieNetwork> data;
    }

    public class InsightData
    {
        /// <summary>
        /// The wire keys are capitalised and some contain spaces, such as "Sexual Themes", so each
        /// int needs an explicit PropertyName to bind.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "Language")]
        public int language;
        [Newtonsoft.Json.JsonProperty(PropertyName = "Sexual Themes")]
        public int sexualThemes;
        [Newtonsoft.Json.JsonProperty(PropertyName = "Violence")]
        public int violence;
        [Newtonsoft.Json.JsonProperty(PropertyName = "Adult Themes")]
        public int adultThemes;
    }


    /// <summary>
    /// Members are snake_case to match wire keys directly, with no attributes.
    /// </summary>
    public class ProfileInsights
    {
        public int id;
        public int movie_id;
        public int value;
        public int override_value;
        public bool override_channel;
        public int measurement_category_id;
    }


    public class MyAccountModel
    {
        public string street_line_one;
        public string street_line_two;
        public string city;
        public string suburb;
        /// <summary>
        /// country_id is an int here, while UserAddress and AddressesData hold country_id as a
        /// string, so values moving between these types need conversion.
        /// </summary>
        public int country_id;
        public int address_type_id;
        public string first_name;
        public string last_name;
        public bool can_administrate_account;
        public string display_picture;
        public string email;
        public string password;
    }

    public class AddressesData
    {
        public int id;
        public string street_line_one;
        public string street_line_two;
        public string city;
        public string suburb;
        public string country_id;
        public int address_type_id;
        public int user_id;
    }

    public class Addresses
    {
        public List<AddressesData> data;
    }

    public class CustomerProfilesAddresses
    {
        /// <summary>
        /// Same shape as CustomerProfiles below, but with fields instead of properties; Newtonsoft
        /// binds public fields and properties alike.
        /// </summary>
        public int id;
        public string email;
        public List<ProfilesData> profiles;
        public Addresses addresses;
    }

    public class ParentalSubscription
    {
        public bool has_active_subscription;
    }

    public class CustomerProfiles
    {
        public int id { get; set; }
        public string email { get; set; }
        public List<ProfilesData> profiles { get; set; }
        public Addresses addresses { get; set; }
    }

    /// <summary>
    /// Shared base for profile reads and writes. canAdministrateAccount is a string here, while
    /// ProfileDataWithRestriction holds it as a bool.
    /// </summary>
    public class ProfileModelRoot
    {
        public string userId;
        public string firstName;
        public string lastName;
        public string gender;
        public string dateOfBirth;
        public string canAdministrateAccount;
    }

    public class ProfilesData : ProfileModelRoot
    {
        public string id;
        public string profilePicture;
        public int age;
    }

    public class AddProfileModel : ProfileModelRoot
    {
        public string profilePicture;
        /// <summary>
        /// The only property among the fields of this class; serialisation treats it the same as
        /// the fields.
        /// </summary>
        public string pin { get; set; }
        public List<RestrictionsDataForPayload> restrictions;
    }

    public class UpdateProfileModel : ProfileModelRoot
    {
        public string profileId;
        public string profilePicture;
        public string pin;
        public string confirmPin;
        public List<RestrictionsDataForPayload> restrictions;
    }

    /// <summary>
    /// snake_case variant of a restriction, with the ids included.
    /// </summary>
    public class RestrictionsDataPatch
    {
        public int id { get; set; }
        public int profileId { get; set; }
        public int profile_restriction_type_id { get; set; }
        public int restriction_value { get; set; }
    }

    /// <summary>
    /// camelCase variant carrying the restriction id and the owning profileId.
    /// </summary>
    public class RestrictionsData
    {
        public int id { get; set; }
        public int profileId { get; set; }
        public int profileRestrictionTypeId { get; set; }
        public int restrictionValue { get; set; }
    }
    /// <summary>
    /// Holds just the type and value, as used in the restrictions lists of AddProfileModel and
    /// UpdateProfileModel.
    /// </summary>
    public class RestrictionsDataForPayload
    {
        public int profileRestrictionTypeId { get; set; }
        public int restrictionValue { get; set; }
    }

    public class ProfileDataWithRestriction
    {
        public int id { get; set; }
        public string firstName { get; set; }
        public string lastName { get; set; }
        /// <summary>
        /// A field among properties; it still binds by the name gender.
        /// </summary>
        public string gender;
        public bool canAdministrateAccount { get; set; }
        public bool canChargeCreditCard { get; set; }
        public string dateOfBirth { get; set; }
        public string profilePicture { get; set; }
        public List<RestrictionsData> restrictions { get; set; }
    }

    public class RecommendedRestrictionEntry
    {
        public int id { get; set; }
        public int restrictionTemplateId { get; set; }
        public int restrictionTypeId { get; set; }
        public int restrictionValue { get; set; }
    }

    /// <summary>
    /// Groups recommended restriction entries under a single age value.
    /// </summary>
    public class RecommendedRestrictionForAge
    {
        public int id { get; set; }
        public int age { get; set; }
        public List<RecommendedRestrictionEntry> entries { get; set; }
    }

    /// <summary>
    /// Each content kind arrives as its own list of SearchItemResult.
    /// </summary>
    public class SearchData
    {
        public List<SearchItemResult> movies;
        public List<SearchItemResult> seasons;
        public List<SearchItemResult> episodes;
        public List<SearchItemResult> articles;
        public List<SearchItemResult> miniMediaSeries;
    }

    public class SearchItemResult
    {
        public string id;
        public string seasonId;
        public int typeId;
        public string channelPartnerId;
        /// <summary>
        /// Both spellings of the channel partner id can bind, but SearchItemMapper reads only
        /// channelPartnerId.
        /// </summary>
        public string channel_partner_id;
        public string synopsis;
        public string title;
        public ArtworkOptions posters;
        public bool isLocal;
        public string type;
        public string imagePath;
        public string short_description;
    }

    /*
     * Search networking models
     */
    public class SearchChannelGroup
    {
        public List<SearchItem> items;
        public string channelId;
        public string channelName;
    }

    public class FilterGroup
    {
        public List<string> items;
        public string title;
    }

    public class SearchItem
    {
        public string name;
        public string synopsis;
        public FilePath thumb;
        public string id;
        public string seasonId;
        public string showType;
        public string channelPartnerId;
    }

    public static class SearchItemMapper
    {
        /// <summary>
        /// Builds one SearchItem per result. channelPartners must be non-null, since
        /// GetChannelPartnerId calls Contains on it.
        /// </summary>
        public static SearchItem SearchItemResultToSearchItem(List<string> channelPartners, SearchItemResult result)
        {
            // Type 45007 (Articles in GetItemType) takes imagePath; every other type takes
            // posters.normal, which is null when posters is null.
            string imagePath = result.typeId == 45007 ? result.imagePath : result.posters?.normal;
            // For type 45003 the id becomes seasonId, so a result with id "7" and seasonId "12"
            // maps to id "12". isLocal chooses FilePath.FromFile over FilePath.FromApiUrl for the
            // same path.
            return new SearchItem
            {
                id = result.typeId == 45003 ? result.seasonId : result.id,
                seasonId = result.seasonId,
                name = result.title,
                synopsis = result.synopsis,
                thumb = result.isLocal ? FilePath.FromFile(imagePath) : FilePath.FromApiUrl(imagePath),
                channelPartnerId = GetChannelPartnerId(channelPartners, result.channelPartnerId),
                showType = GetItemType(result.typeId)
            };
        }

        /// <summary>
        /// Both 45003 and 46002 give "Series". Any unlisted id, including 0, falls to "Movies", so
        /// new type ids silently show as movies until added here.
        /// </summary>
        private static string GetItemType(int typeId)
        {
            switch (typeId)
            {
                case 45002: return "Episodes";
                case 45003: return "Series";
                case 45007: return "Articles";
                case 46001: return "Seasons";
                case 46002: return "Series";
                default: return "Movies";
            }
        }

        /// <summary>
        /// A partner id not in the list, null included, becomes ChannelPartnerId.RESONATE. For
        /// example, with list ["a", "b"], "b" stays "b" and "c" becomes RESONATE.
        /// </summary>
        private static string GetChannelPartnerId(List<string> channelPartners, string channelId)
        {
            return channelPartners.Contains(channelId) ? channelId : ChannelPartnerId.RESONATE;
        }
    }

    /// <summary>
    /// Same members as Trailer, plus the isTrailer flag.
    /// </summary>
    public class Extra
    {
        public string id { get; set; }
        public string name { get; set; }
        public string duration { get; set; }
        public string synopsis { get; set; }
        public bool isTrailer { get; set; }
        public int typeId;
        public Posters posters;
    }

    public class Trailer
    {
        public string id { get; set; }
        public string name { get; set; }
        public string duration { get; set; }
        public string synopsis { get; set; }
        public int typeId;
        public Posters posters;
    }

    /// <summary>
    /// Current profile
    /// </summary>
    public class CurrentProfileSettings
    {
        public string id;
        public string firstName;
        public string lastName;
        public string displayPictureUrl;
        public bool canAdmin;
    }

    public class AccountInfo
    {
        public int id;
        public string first_name;
        public string last_name;
        public bool can_administrate_account;
        public string display_picture;
        public string date_of_birth;
        public int age;
    }

    public class EpisodeLibraryList
    {
        public List<SeasonEpisodeNetwork> data { get; set; }
    }

    public class AddToWatchList
    {
        /// <summary>
        /// A field among properties; all four translation ids are strings.
        /// </summary>
        public string mini_media_series_translation_id;
        public string season_translation_id { get; set; }
        public string movie_translation_id { get; set; }
        public string episode_translation_id { get; set; }
    }

    /// <summary>
    /// Network shape of a watchlist entry, with numbers such as typeId and seasonNumber held as
    /// strings.
    /// </summary>
    public class WatchlistItemNetwork
    {
        public string id;
        public string name;
        public string seasonNumber;
        public string synopsis;
        public string typeId;
        public string classification;
        public string duration;
        public Posters posters;
        public string watchlistId;
        public string seasonId;
        public string episodeNumber;
        public string airDate;
    }

    /// <summary>
    /// Display shape of a watchlist entry, with flattened image paths and a showtype string.
    /// </summary>
    public class WatchListItem
    {
        public string id;
        public string seasonId;
        public string watchlistId;
        public string title;
        public string listImage;
        public string synopsis;
        public string showtype;
        public string seasonEpisodeThumb;
    }

    /// <summary>
    /// Matches a payload whose two limit flags sit under a "data" object, hence the nested class.
    /// </summary>
    public class deviceLimit
    {
        public deviceLimitFields data;

        public class deviceLimitFields
        {
            public bool is_user_at_device_limit;
            public bool is_at_concurrent_streams_limit;
        }
    }

    /// <summary>
    /// Wraps a single string under the key "value".
    /// </summary>
    public class ApiType
    {
        public string value;
    }
}
