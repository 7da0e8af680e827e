/*
 * Names the kinds a Bible reference can take, Invalid among them.
 */
namespace DecoupledUtilities
{
    public enum BibleReferenceType
    {
        Chapter,
        Verse,
        Passage,
        Invalid
    }
}
