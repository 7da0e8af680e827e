/*
 * A BibleResult whose data is a single BibleRootModel, used for verse and chapter fetches.
 */
namespace DecoupledUtilities
{
    public class BibleBaseResult : BibleResult<BibleRootModel>
    {
    }
}
