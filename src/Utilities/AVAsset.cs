/*
 * Plain holder for an asset's id, media type and duration, all stored as strings.
 */
namespace Utilities
{
    public class AVAsset
    {
        public string id;
        public string mediaType;
        public string duration;
    }
}
