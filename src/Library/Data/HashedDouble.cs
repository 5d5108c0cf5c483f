using SimpleSQL;

namespace Mafia.Library.Data
{
    /// <summary>
    /// A named double value kept by DataHelper (GetDouble, AppendDouble).
    /// </summary>
    public class HashedDouble
    {
        [PrimaryKey]
        public int Id { get; set; }

        public string PrefName { get; set; }

        public double Value { get; set; }
    }
}
