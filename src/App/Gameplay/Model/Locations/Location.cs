/*
 * Persisted per-location row keyed by its type: purchase flag, income and expense totals, manager
 * purchase count and the applied bonus id.
 */
using SimpleSQL;

namespace Mafia.App.Gameplay.Model.Locations {
    public class Location {
        [PrimaryKey]
        public LocationType Type { get; set; }
        public bool Purchased { get; set; }
        public double TotalIncomes { get; set; }
        public double TotalExpenses { get; set; }
        public long ManagerPurchasesCount { get; set; }
        /// <summary>
        /// Zero means no location bonus; BonusesController writes 0 when the bonus is cleared.
        /// </summary>
        public int BonusId { get; set; }
    }
}
