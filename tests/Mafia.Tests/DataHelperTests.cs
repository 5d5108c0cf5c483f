using System.IO;
using Mafia.App.Common;
using Mafia.App.Gameplay.Model.Locations;
using Mafia.App.Gameplay.Model.Workplaces;
using UnityEngine;
using Xunit;

namespace Mafia.Tests
{
    [Collection("engine")]
    public class DataHelperTests : System.IDisposable
    {
        private readonly string _data = Path.Combine(Path.GetTempPath(), "mafia-tests-" + Path.GetRandomFileName());

        /// A new process on the same data folder, with the data helper as the game holds it.
        private MafiaDataHelper Start()
        {
            Player.Reset();
            Player.DataPath = _data;
            return new GameObject("Context").AddComponent<MafiaDataHelper>();
        }

        public void Dispose()
        {
            Player.Reset();
            Directory.Delete(_data, true);
        }

        [Fact]
        public void RowsAndValuesSurviveARestart()
        {
            var data = Start();
            data.Set(new Location { Type = LocationType.Village, Purchased = true, TotalIncomes = 12.5 });
            var robbery = new Robbery { LocationType = LocationType.City, Number = 3, Level = 7, SkinNumber = 2 };
            data.Set(robbery);
            data.SetLong("money", 40);
            Assert.Equal(45, data.AppendLong("money", 5));
            Object.Destroy(data.gameObject);
            Player.Frame();

            data = Start();
            var location = data.GetLocation(LocationType.Village);
            Assert.True(location.Purchased);
            Assert.Equal(12.5, location.TotalIncomes);
            var stored = data.GetRobberyWorkplace(LocationType.City, 3);
            Assert.Equal((robbery.Id, 7L, 2), (stored.Id, stored.Level, stored.SkinNumber));
            Assert.NotEqual(0, stored.Id);
            Assert.Equal(47, data.AppendLong("money", 2));
            Assert.Equal(0, data.GetLong("never set"));
        }
    }
}
