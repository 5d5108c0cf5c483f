/*
 * Describes a stored task row keyed by Id: its setup number, progress value, completed and taken
 * flags, and reward amounts in diamonds, money minutes, a bonus number and count, and a chest type
 * and count. ToString joins every field into one line.
 */
using Mafia.App.Chests;
using SimpleSQL;

namespace Mafia.App.Tasks
{
    public class Task
    {
        [PrimaryKey]
        public int Id { get; set; }
        public int SetupNumber { get; set; }

        public double Value { get; set; }
        public bool Completed { get; set; }
        public bool Taken { get; set; }
        public long DiamondsCount { get; set; }

        public double MoneyCountMinutes { get; set; }


        public int BonusNumber { get; set; }
        public int BonusCount { get; set; }


        public ChestType ChestType { get; set; }
        public int ChestCount { get; set; }

        public override string ToString()
        {
            // Begins with the base string, then writes each column as "Name : value; " in
            // declaration order.
            return
              base.ToString() +
              "Id : " + Id + "; " +
              "SetupNumber : " + SetupNumber + "; " +
              "Value : " + Value + "; " +
              "Completed : " + Completed.ToString() + "; " +
              "Taken : " + Taken.ToString() + "; " +
              "DiamondsCount : " + DiamondsCount + "; " +
              "MoneyCountMinutes : " + MoneyCountMinutes + "; " +
              "BonusNumber : " + BonusNumber + "; " +
              "BonusCount : " + BonusCount + "; " +
              "ChestType : " + ChestType + "; " +
              "ChestCount : " + ChestCount + "; "
              ;
        }
    }
}
