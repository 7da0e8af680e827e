/*
 * Pairs a numeric quality id with its name.
 */
namespace Utilities
{
    public class QualityPreference
    {
        public int qualityId;

        public string qualityName;
    }
}
