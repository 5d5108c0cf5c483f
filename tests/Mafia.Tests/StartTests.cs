/*
 * Checks a cold start: a new Game shows the logo scene with its version text, and Started moves it
 * to the main scene. There the delivery man and collector exist, the City has a delivering
 * workplace, and the HUD shows the starting money of 5.
 */
using System.Linq;
using Mafia.App.Common;
using Mafia.App.Gameplay.Model.Locations;
using Mafia.App.Gameplay.View.Workplaces;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Mafia.Tests
{
    [Collection("engine")]
    public class StartTests
    {
        [Fact]
        public void TheSplashLeadsToTheCityWithItsWorkplaces()
        {
            using var game = new Game();
            Assert.Equal("LogoScene", SceneManager.GetActiveScene().name);
            Assert.Contains("Game version", game.Screen);
            game.Started();
            Assert.Equal("MainScene", SceneManager.GetActiveScene().name);
            Assert.NotNull(Player.Find("Delivering/DeliveryMan(Clone)"));
            Assert.NotNull(Player.Find("Collecting/Collector(Clone)"));
            Assert.NotNull(MafiaContext.DataHelper.GetDeliveringWorkplace(LocationType.City));
            Assert.Contains("Canvas/Interface/moneyText  \"5\"", game.Screen);
        }
    }
}
