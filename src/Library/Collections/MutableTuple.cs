/*
 * A pair of values that, unlike System.Tuple, can be reassigned after construction.
 */
namespace Mafia.Library.Collections
{
    public class MutableTuple<T1, T2>
    {
        public T1 Item1 { get; set; }
        public T2 Item2 { get; set; }

        public MutableTuple(T1 item1, T2 item2)
        {
            Item1 = item1;
            Item2 = item2;
        }
    }
}
