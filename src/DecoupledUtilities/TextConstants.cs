/*
 * Holds the fixed user-facing strings for dialogs, buttons, prompts and messages, plus two shared
 * lists for quantity and video-quality pickers. Almost every member is a const string, so its
 * value is copied into calling code when that code compiles. Changing one therefore means
 * rebuilding every assembly that uses it, not just this one. Some texts are identical under
 * different names, and some end in a space or colon so that a value can be appended to them.
 */
using System;
using System.Collections.Generic;
namespace DecoupledUtilities
{
    public static class TextConstants
    {
        /// <summary>
        /// Same text as ERROR, but the two are separate constants, so editing one does not change
        /// the other.
        /// </summary>
        public const string DIALOG_TITLE_ERROR = "Error";
        public const string DIALOG_BUTTON_OK = "OK";
        public const string DIALOG_BUTTON_CANCEL = "Cancel";
        public const string YES = "Yes";
        public const string NO = "No";
        public const string CLOSE = "Close";
        public const string CREATE = "Create";
        public const string SAVE = "Save";
        public const string SKIP = "Skip";
        public const string LOGIN = "Login";
        public const string SELECT = "Select";
        public const string ERROR = "Error";
        public const string DONE = "Done";
        public const string ADD = "Add";
        /// <summary>
        /// Neither bracketed marker starts with a space, so any label placed before them needs its
        /// own separator.
        /// </summary>
        public const string OPTIONAL_IN_BRACKETS = "(Optional)";
        public const string REQUIRED_IN_BRACKETS = "(Required)";
        /// <summary>
        /// The name and the value differ here: the text shown is "Not Required".
        /// </summary>
        public const string STATE_NOT_AVAILABLE = "Not Required";
        public const string YOU_ARE_NOT_LOGGED_IN = "You are not logged in";
        public const string PLEASE_LOG_IN = "Please login";
        public const string FUTHER_INFO_REQUIRED = "Further Info Required";
        public const string RESUME_PLAYBACK = "Resume Playback";
        public const string RESUME_PLAYBACK_MSG = "Would you like to continue where you left off?";
        public const string RESUME = "Resume";
        public const string FROM_BEGINNING = "Start from the beginning";
        public const string SEND_CRASH_REPORT = "Send Crash Reports";
        public const string ALL_DAY = "All Day";
        public const string PDF = "PDF";
        public const string VERSION = "Version";
        public const string BELDELOR_COM = "beldelor.com";
        /// <summary>
        /// Repeats the domain text of the constant above as a literal rather than building on it,
        /// so a change to the domain needs both lines edited.
        /// </summary>
        public const string POWERED_BY = "Powered by beldelor.com";
        public const string MSG_SINGLE_CHANNEL_APP_DELETED = "Sorry, your organisation has deleted this app. You can remove it from your device.";
        public const string READ = "Read";
        public const string LISTEN = "Listen";
        public const string HIDE = "Hide";
        public const string DOWNLOADS = "Downloads";
        public const string DOWNLOADED_MEDIA = "AVAILABLE OFFLINE";
        public const string BROWSING_OFFLINE_PROMPT = "You are currently browsing offline";
        public const string OFFLINE_MAP_MESSAGE = "Please go online to view maps and get directions.";
        public const string OFFLINE_PAGE_TITLE = "Your device is currently offline.";
        public const string OFFLINE_PAGE_MESSAGE = "Please connect to the internet to use this app.";
        public const string BUTTON_GO_ONLINE = "Go Online";
        public const string DIALOG_BUTTON_STAY_OFFLINE = "Stay Offline";
        public const string DIALOG_BUTTON_GO_OFFLINE = "Go Offline";
        public const string BUTTON_SHARE = "Share";
        public const string BUTTON_DELETE = "Delete";
        public const string BUTTON_DOWNLOAD = "Download";
        public const string BUTTON_DOWNLOADING = "Downloading";
        public const string BUTTON_DOWNLOADED = "Downloaded";
        /// <summary>
        /// Ends with a colon and a space so a title can be appended directly, e.g. "Downloading: "
        /// plus the title text.
        /// </summary>
        public const string DOWNLOADING_PROMPT = "Downloading: ";
        /// <summary>
        /// Same text as BUTTON_DELETE, kept as a separate constant.
        /// </summary>
        public const string DELETE_TITLE = "Delete";
        public const string DELETE_MESSAGE = "Your Download has been deleted.";
        public const string ERROR_DOWNLOAD_TITLE = "Error Downloading Title";
        public const string ERROR_DOWNLOAD_MESSAGE = "Sorry, there was an unknown error with your download. Please try again.";
        public const string CURRENTLY_OFFLINE_TITLE = "You are currently offline";
        public const string ERROR_SHARE_OFFLINE_MESSAGE = "Sorry, you need to be online to share media.";
        public const string WE_HAVE_SENT_YOU_AN_EMAIL = "We've sent you an email";
        public const string BUTTON_GUEST_MODE = "Guest Mode";
        public const string UPDATE_MEMBERSHIP_NUMBER_TITLE = "Update Membership Number";
        public const string INVALID_MEMBERSHIP_NUMBER_MESSAGE = "Your membership number is not valid. Please ensure it is entered in the right format and try again, or contact your organisation.";
        public const string UPDATE_MEMBERSHIP_NUMBER_SUCCESSFUL_TITLE = "Update Successful";
        public const string UPDATE_MEMBERSHIP_NUMBER_SUCCESSFUL_MESSAGE = "You have successfully updated your membership number.";
        public const string FIRST_NAME = "First Name";
        public const string LAST_NAME = "Last Name";
        public const string EMAIL = "Email";
        public const string PASSWORD = "Password";
        public const string CONFIRM_PASSWORD = "Confirm Password";
        public const string GENDER = "Gender";
        public const string BIRTHDAY = "Birthday";
        public const string COUNTRY = "Country";
        public const string STATE = "State";
        public const string TITLE_SOMETHING_WRONG = "Something went wrong";
        public const string MESSAGE_DOCUMENT_UNAVAILABLE = "Sorry, this document is no longer available.";
        public const string TITLE_SAVE_NOTE = "Note not saved";
        public const string MESSAGE_SAVE_NOTE = "Do you want to save your change?";
        public const string MESSAGE_LOGIN_TO_USE_FEATURE = "Please login to use this feature.";
        public const string MESSAGE_THIRD_PARTY_GENERAL_ERROR = "Sorry, this feature is powered by a third party and is currently not available. Please try again later.";
        public const string TITLE_DELETE_CONFIRM = "Delete Confirmation";
        public const string DO_NOT_DELETE_BUTTON_TEXT = "No, don't delete";
        public const string QUANTITY = "Quantity";
        public const string SELECT_A_PRODUCT = "Select a Product";
        public const string SELECT_A_CATEGORY = "Select a Category";
        public const string SELECT_A_SUBCATEGORY = "Select a sub-category";
        public const string FROM_FAVOURITES = "From my Favourites";
        public const string SELECT_BY_CATEGORY = "Select by Category";
        public const string SEARCH_BY_KEYWORD = "Search by Keyword";
        public const string CREATE_A_CUSTOM_REQUEST = "Create a Custom Request";
        public const string REMOVE_FROM_FAVOURITES = "Remove from Favourites";
        public const string SET_AS_FAVOURITE_PRODUCT = "Set as Favourite Product";
        public const string MESSAGE_HOW_TO_SELECT_PRODUCT = "How do you want to select your product?";
        public const string CONFIRM_ORDER = "Confirm Order";
        public const string ORDER_INFORMATION = "Order Information";
        /// <summary>
        /// Both date prefixes end in a space so the formatted date can follow directly.
        /// </summary>
        public const string PUBLISHED_DATE_PREFIX = "Published: ";
        public const string UPDATE_DATE_PREFIX = "Updated: ";
        public const string MESSAGE_EXTRA_INFO_NEEDED = "We need some extra information about your order. Please fill this in.";
        /// <summary>
        /// The name says favourite, but the value is "Default Location", which matches the message
        /// below about saving a default location.
        /// </summary>
        public const string TITLE_SAVE_LOCATION_AS_FAVORITE = "Default Location";
        public const string MESSAGE_SAVE_LOCATION_AS_FAVORITE = "Would you like to save this location as your default for future orders?";
        public const string TITLE_QUANTITY_MISSING = "Quantity Missing";
        public const string MESSAGE_QUANTITY_MISSING = "Please select a quantity.";
        /// <summary>
        /// static readonly fixes only the reference, and the List itself stays mutable, so an Add
        /// or Remove anywhere changes the list for every later reader. It holds the strings "1" to
        /// "15" in order, so index i holds the text of i + 1.
        /// </summary>
        public static readonly List<string> QUANTITY_LIST = new List<string> { "1", "2", "3", "4", "5", "6", "7", "8", "9", "10", "11", "12", "13", "14", "15" };
        public const string CHOOSE_SITE = "Click here to choose a site";
        public const string EMPTY_THIS_WEEK = "There are currently no events scheduled for this week.";
        public const string EMPTY_NEXT_WEEK = "There are currently no events scheduled for next week.";
        public const string EMPTY_UPCOMING = "There are currently no future events scheduled.";
        public const string EMPTY_EVENT_LOCATION = "There is no location for this event.";
        public const string NO_TRAILER_TITLE = "No trailer available";
        public const string QUALITY_HD = "HD";
        public const string QUALITY_SD = "SD";
        public const string QUALITY_MOBILE = "Mobile";
        /// <summary>
        /// Built from the three quality constants in HD, SD, Mobile order. Because those are
        /// consts, their values are fixed at compile time, so field initialization order cannot
        /// leave an entry null. Any caller can still reassign the array's elements.
        /// </summary>
        public static readonly string[] VIDEO_QUALITIES = { QUALITY_HD, QUALITY_SD, QUALITY_MOBILE };
        public const string TODAY = "Today";
        public const string TOMORROW = "Tomorrow";
        public const string YESTERDAY = "Yesterday";
        public const string SELECT_SITE = "Select Site";
        public const string SELECT_APPEAL = "Select Appeal";
        public const string NOTE_TITLE_UNTITLED = "Untitled Note";
        public const string ASSOCIATED_MEDIA = "Associated Media:";
        /// <summary>
        /// Ends in a colon and a space, whereas ASSOCIATED_MEDIA ends in a colon with no space.
        /// </summary>
        public const string REFERENCES = "References: ";
        public const string TITLE_BIBLE_NOT_FOUND = "Incorrect Bible Reference";
        /// <summary>
        /// Both Bible-not-found texts use a typographic apostrophe rather than the plain one used
        /// elsewhere, which matters to any code or test that compares these strings exactly.
        /// </summary>
        public const string MESSAGE_BIBLE_NOT_FOUND = "Sorry, we can’t find this Bible reference.";
        public const string REFERENCE_BIBLE_NOT_FOUND = "Sorry, we can’t find this reference in your current version of the Bible. Please try another version.";
        public const string DIRECTORY_NOT_CONFIGURED = "Sorry, this feature can't be used unless 'Norsania Directory' is configured. Please contact your organisation for more information";
        public const string MESSAGE_ASK_FOR_LOGIN_MY_NOTE = "Please login or create an account to access your notes.";
        public const string MESSAGE_ASK_FOR_LOGIN_CREATE_NOTE = "Please login before creating a note, so that we can save your changes and sync them to your other devices.";
        /// <summary>
        /// The only note-login prompt that also tells the user where an edited note will be listed.
        /// </summary>
        public const string MESSAGE_ASK_FOR_LOGIN_EDIT_NOTE = "Please login before editing this note, so that we can save your changes and sync them to your other devices. Please note your edited note will appear under 'My Notes'";
        public const string MESSAGE_CONFIRM_DELETE_NOTE = "Are you sure you want to permanently delete this note? It will be deleted from all your devices.";
        public const string NOTES = "Notes";
        public const string NEW_NOTE = "New Note";
        public const string EDIT_NOTE = "Edit Note";
        /// <summary>
        /// Ends in a space so that a name can follow directly.
        /// </summary>
        public const string PREFIX_BY = "By ";
        public const string ADD_TO_WORKFLOW = "Add to Workflow";
        public const string ROSTER_INPUT_PIN_CODE = "Please input your pincode:";
        public const string NO_DESC = "No description";
        public const string NORSANIA_USERNAME = "Norsania Username";
        public const string DO_YOU_HAVE_NORSANIA_ACCOUNT = "Do you have an Norsania account?";
        public const string ACCESS_YOUR_ROSTER_TITLE = "Access your Roster";
        /// <summary>
        /// The five-digit length appears only in this text; nothing in this class checks it.
        /// </summary>
        public const string ACCESS_YOUR_ROSTER_MSG = "Please enter your 5 digit PIN supplied by Norsania.";
        public const string INCORRECT_PIN_TITLE = "Sorry, your PIN is Incorrect";
        /// <summary>
        /// Title and message form a pair, following the *_TITLE / *_MESSAGE naming used throughout
        /// this class.
        /// </summary>
        public const string TOKEN_EXPIRED_TITLE = "Login Expired";
        public const string TOKEN_EXPIRED_MESSAGE = "Sorry you've been logged out of Norsania, please login in again.";
    }
}
