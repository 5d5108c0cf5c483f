using Facebook.Unity;
using Mafia.App.Gameplay.Model.Locations;
using Mafia.App.Gameplay.Model.Workplaces;
using System.Collections.Generic;

namespace Mafia.App.Common
{
    /// <summary>
    /// Logs game events to Facebook App Events; spending events also log a separate currency-spent
    /// event.
    /// </summary>
    public static class AnalyticsUtils
    {
        private const string WORKPLACE_PURCHASED_FOR_DIAMONDS_EVENT = "WORKPLACE_PURCHASED_FOR_DIAMONDS";
        private const string WORKPLACE_PURCHASED_FOR_MONEY_EVENT = "WORKPLACE_PURCHASED_FOR_MONEY";
        private const string UPGRADE_PURCHASED_EVENT = "UPGRADE_PURCHASED";
        private const string LOCATION_PURCHASED_EVENT = "LOCATION_PURCHASED";
        private const string PREM_ITEM_PURCHASED_EVENT = "PREM_ITEM_PURCHASED";
        private const string MONEY_SPENT_EVENT = "MONEY_SPENT";
        private const string DIAMONDS_SPENT_EVENT = "DIAMONDS_SPENT";
        //params
        private const string LOCATION_PARAMETER = "LOCATION";
        private const string WORKPLACE_TYPE_PARAMETER = "WORKPLACE_TYPE";
        private const string NUMBER_PARAMETER = "NUMBER";
        private const string LEVEL_PARAMETER = "LEVEL";
        private const string PRICE_PARAMETER = "PRICE";
        private const string CURRENCY_TYPE = "CURRENCY_TYPE";
        private const string PREM_ITEM_PARAMETER = "PREM_ITEM";
        private const string VALUE_PARAMETER = "VALUE";

        public enum CurrencyType
        {
            Money,
            Diamonds
        }

        public static void SendTutorialCompleted()
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            // Names starting with "fb_" are Facebook's standard events and parameters, kept as
            // written so they are recognised as such.
            parameters["fb_success"] = 1;

            FB.LogAppEvent("fb_mobile_tutorial_completion", 1, parameters);
        }

        public static void SendRateOpened()
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();

            FB.LogAppEvent("fb_mobile_rate", 1, parameters);
        }

        private static void SendCurrencySpent(CurrencyType currencyType, double count)
        {
            // The spent amount is in the parameters; the event value is always 1.
            Dictionary<string, object> parameters = new Dictionary<string, object>
            {
                [VALUE_PARAMETER] = count
            };

            string analyticsEvent = "";
            // An unknown currency leaves the event name empty.
            switch (currencyType)
            {
                case CurrencyType.Money:
                    analyticsEvent = MONEY_SPENT_EVENT;
                    break;
                case CurrencyType.Diamonds:
                    analyticsEvent = DIAMONDS_SPENT_EVENT;
                    break;
            }

            FB.LogAppEvent(analyticsEvent, 1, parameters);
        }

        public static void SendLocationPurchased(LocationType locationType, double price)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>
            {
                [LOCATION_PARAMETER] = locationType.ToString(),
                [PRICE_PARAMETER] = price
            };

            FB.LogAppEvent(LOCATION_PURCHASED_EVENT, 1, parameters);
            //sending spent money
            SendCurrencySpent(CurrencyType.Money, price);
        }

        public static void SendWorkplacePurchased(LocationType locationType, Workplace workplace, double price, CurrencyType currencyType)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>
            {
                [LOCATION_PARAMETER] = locationType.ToString(),
                [WORKPLACE_TYPE_PARAMETER] = workplace.GetType(),
                [NUMBER_PARAMETER] = workplace.Number,
                [PRICE_PARAMETER] = price,
                [CURRENCY_TYPE] = currencyType
            };

            switch (currencyType)
            {
                case CurrencyType.Money:
                    FB.LogAppEvent(WORKPLACE_PURCHASED_FOR_MONEY_EVENT, 1, parameters);
                    break;
                case CurrencyType.Diamonds:
                    FB.LogAppEvent(WORKPLACE_PURCHASED_FOR_DIAMONDS_EVENT, 1, parameters);
                    break;
            }
            //sending spent money
            SendCurrencySpent(currencyType, price);
        }

        public static void SendWorkplaceUpgradePurchased(LocationType locationType, Workplace workplace, long levelsCount, double price)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>
            {
                [LOCATION_PARAMETER] = locationType.ToString(),
                [WORKPLACE_TYPE_PARAMETER] = workplace.GetType(),
                [NUMBER_PARAMETER] = workplace.Number,
                [LEVEL_PARAMETER] = workplace.Level,
                [PRICE_PARAMETER] = price
            };

            // The event value is the number of levels bought, so one event can stand for several
            // upgrades.
            FB.LogAppEvent(UPGRADE_PURCHASED_EVENT, levelsCount, parameters);
            //sending spent money
            SendCurrencySpent(CurrencyType.Money, price);
        }

        public static void SendPremPurchaseOpened(string sku, float price)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>
            {
                [PREM_ITEM_PARAMETER] = sku,
                [PRICE_PARAMETER] = price
            };

            // The price is both the event value and a parameter.
            FB.LogAppEvent("fb_mobile_initiated_checkout", price, parameters);
        }

        public static void SendPremItemPurchased(string sku, float price)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>
            {
                [PREM_ITEM_PARAMETER] = sku,
                [PRICE_PARAMETER] = price
            };

            FB.LogAppEvent(PREM_ITEM_PURCHASED_EVENT, price, parameters);
        }
    }
}
