/*
 * Declares an empty repository type with only a parameterless constructor.
 */
namespace Utilities
{
    public class WatchlistRepository
    {
        public WatchlistRepository() { }
    }
}
