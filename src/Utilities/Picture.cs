/*
 * SQLite row recording a downloaded article picture: its local file path, source url and channel.
 */
using System;
using SQLite;

namespace Utilities
{
    [Table("Picture")]
    public class Picture
    {
        /// <summary>
        /// The content type is the primary key, so the table holds at most one picture per content
        /// type.
        /// </summary>
        [PrimaryKey]
        public String contentType { get; set; }

        public String filePath { get; set; }

        public String url { get; set; }

        public String channelId { get; set; }
    }
}
