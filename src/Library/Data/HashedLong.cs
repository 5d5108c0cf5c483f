using SimpleSQL;

namespace Mafia.Library.Data
{
    /// <summary>
    /// A named long value kept by DataHelper (GetLong, SetLong, AppendLong).
    /// </summary>
    public class HashedLong
    {
        [PrimaryKey]
        public int Id { get; set; }

        public string PrefName { get; set; }

        public long Value { get; set; }
    }
}
