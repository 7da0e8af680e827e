/*
 * Defines three shapes of a push notification. The first is the field-based model used by callers,
 * the second is the SQLite row stored in table PushNotification, and the third is the network
 * model. In the network model, sentTime is still a string and the action details sit in
 * CloudMessageParams. PushNotificationMapper converts between these shapes.
 */
using System;
using SQLite;

namespace Utilities
{

    /// <summary>
    /// Push notification composition used in presenters
    /// </summary>
    public class PushNotification
    {
        public int id;

        public string channelId;

        public string title;

        public string message;

        public DateTime sentTime;

        public bool hasBeenRead;

        public string action;

        public string actionData;

    }

    [Table("PushNotification")]
    public class PushNotificationLocal
    {
        /// <summary>
        /// id alone is the primary key across all channels. An InsertOrReplace with an id that is
        /// already saved under another channel therefore overwrites that row, including its
        /// channelId.
        /// </summary>
        [PrimaryKey]
        public int id
        {
            get;
            set;
        }

        public string channelId
        {
            get;
            set;
        }

        public string title
        {
            get;
            set;
        }

        public string message
        {
            get;
            set;
        }

        public DateTime sentTime
        {
            get;
            set;
        }

        public bool hasBeenRead
        {
            get;
            set;
        }

        public string action
        {
            get;
            set;
        }

        public string actionData
        {
            get;
            set;
        }
    }

    public class PushNotificationNetwork
    {
        public int id;

        public string title;

        public string message;

        public string sentTime;

        /// <summary>
        /// Only one of the id fields in CloudMessageParams is copied into actionData, chosen by the
        /// value of action.
        /// </summary>
        public CloudMessageParams parameters;

    }

    public class CloudMessageParams
    {
        public string action;
        public string pdfUrl;
        public string seasonId;
        public string episodeId;
        public string eventId;
        public string couponId;
        public string articleId;
    }
}
