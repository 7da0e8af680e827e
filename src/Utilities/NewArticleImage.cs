/*
 * Image record with its timestamps kept as strings, a title, a path, an image type id and the
 * owning channel partner id.
 */
namespace Utilities
{
    public class NewArticleImage
    {
        public int id { get; set; }

        public string created_at { get; set; }

        public string updated_at { get; set; }

        public string title { get; set; }

        public string path { get; set; }

        public int image_type_id { get; set; }

        public int channel_partner_id { get; set; }
    }
}
