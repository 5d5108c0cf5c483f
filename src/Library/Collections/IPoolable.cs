/*
 * Pooled objects implement one method, Reset, with no arguments or result.
 */
namespace Mafia.Library.Collections
{
    public interface IPoolable
    {
        void Reset();
    }
}
