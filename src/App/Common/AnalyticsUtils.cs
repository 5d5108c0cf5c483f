/*
 * Sends gameplay and purchase events to the Facebook SDK and, when Firebase is available, to
 * Firebase Analytics. Each method builds a parameter dictionary for Facebook and repeats the same
 * values as Firebase Parameter objects, so both services receive matching event names. Purchases
 * paid with in-game currency also send a separate money or diamonds spent event through
 * SendCurrencySpent. Event names and parameter keys come from the constants at the top, apart from
 * a few standard Facebook event names.
 */
using System.Collections.Generic;
using Facebook.Unity;
using Firebase.Analytics;
using Mafia.App.Gameplay.Model.Locations;
using Mafia.App.Gameplay.Model.Workplaces;

namespace Mafia.App.Common
{
    public static class AnalyticsUtils
    {
        /// <summary>
        /// Event names; the workplace purchase event is chosen by the currency paid.
        /// </summary>
        private const string WORKPLACE_PURCHASED_FOR_DIAMONDS_EVENT = "WORKPLACE_PURCHASED_FOR_DIAMONDS";
        private const string WORKPLACE_PURCHASED_FOR_MONEY_EVENT = "WORKPLACE_PURCHASED_FOR_MONEY";
        private const string UPGRADE_PURCHASED_EVENT = "UPGRADE_PURCHASED";
        private const string LOCATION_PURCHASED_EVENT = "LOCATION_PURCHASED";
        private const string PREM_ITEM_PURCHASED_EVENT = "PREM_ITEM_PURCHASED";

        private const string MONEY_SPENT_EVENT = "MONEY_SPENT";
        private const string DIAMONDS_SPENT_EVENT = "DIAMONDS_SPENT";

        /// <summary>
        /// Parameter keys, used the same way for both services.
        /// </summary>
        private const string LOCATION_PARAMETER = "LOCATION";
        private const string WORKPLACE_TYPE_PARAMETER = "WORKPLACE_TYPE";
        private const string NUMBER_PARAMETER = "NUMBER";
        private const string LEVEL_PARAMETER = "LEVEL";
        private const string PRICE_PARAMETER = "PRICE";
        private const string CURRENCY_TYPE = "CURRENCY_TYPE";
        
        private const string PREM_ITEM_PARAMETER = "PREM_ITEM";
        private const string VALUE_PARAMETER = "VALUE";

        public static void SendTutorialCompleted()
        {
            // The Facebook event carries fb_success set to 1; Firebase logs the same event name
            // with no parameters.
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters["fb_success"] = 1;
            FB.LogAppEvent("fb_mobile_tutorial_completion", 1, parameters);
            // Firebase is called only when MafiaContext reports it as available; the Facebook
            // event is always logged.
            if (MafiaContext.FirebaseAvailable)
            {
                FirebaseAnalytics.LogEvent("fb_mobile_tutorial_completion");
            }
        }
        
        public static void SendRateOpened()
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            // Logged with an empty parameter set and a value of 1.
            FB.LogAppEvent("fb_mobile_rate", 1, parameters);
            if (MafiaContext.FirebaseAvailable)
            {
                FirebaseAnalytics.LogEvent("fb_mobile_rate");
            }
        }
        
        /// <summary>
        /// Logs spending as MONEY_SPENT or DIAMONDS_SPENT, with the amount as the VALUE parameter
        /// for both services. Example: a workplace bought for 250 diamonds sends DIAMONDS_SPENT
        /// with VALUE 250.
        /// </summary>
        private static void SendCurrencySpent(CurrencyType currencyType, double count)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>()
            {
                [VALUE_PARAMETER] = count
            };
            string eventName = "";
            switch (currencyType)
            {
                case CurrencyType.Money:
                    eventName = MONEY_SPENT_EVENT;
                    break;
                case CurrencyType.Diamonds:
                    eventName = DIAMONDS_SPENT_EVENT;
                    break;
            }
            FB.LogAppEvent(eventName, 1, parameters);
            if (MafiaContext.FirebaseAvailable)
            {
                FirebaseAnalytics.LogEvent(eventName, new Parameter(VALUE_PARAMETER, count));
            }
        }
        
        public static void SendLocationPurchased(LocationType locationType, double price)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>()
            {
                [LOCATION_PARAMETER] = locationType.ToString(),
                [PRICE_PARAMETER] = price,
            };
            // The value to sum is 1, so Facebook counts purchases while the price travels as a
            // parameter.
            FB.LogAppEvent(LOCATION_PURCHASED_EVENT, 1, parameters);
            if (MafiaContext.FirebaseAvailable)
            {
                FirebaseAnalytics.LogEvent(LOCATION_PURCHASED_EVENT,
                    new Parameter(LOCATION_PARAMETER, locationType.ToString()),
                    new Parameter(PRICE_PARAMETER, price)
                );
            }
            // Location purchases are always recorded as money spending.
            SendCurrencySpent(CurrencyType.Money, price);
        }

        public static void SendWorkplacePurchased(LocationType locationType, Workplace workplace, double price, CurrencyType currencyType)
        {
            // The Facebook dictionary holds the Type object and the enum value, while the Firebase
            // parameters get the type's Name and the enum's name as strings.
            Dictionary<string, object> parameters = new Dictionary<string, object>()
            {
                [LOCATION_PARAMETER] = locationType.ToString(),
                [WORKPLACE_TYPE_PARAMETER] = workplace.GetType(),
                [NUMBER_PARAMETER] = workplace.Number,
                [PRICE_PARAMETER] = price,
                [CURRENCY_TYPE] = currencyType,
            };
            // Starts as the money event; the switch replaces it with the diamonds event when the
            // workplace is paid in diamonds.
            string name = WORKPLACE_PURCHASED_FOR_MONEY_EVENT;
            switch (currencyType)
            {
                case CurrencyType.Money:
                    name = WORKPLACE_PURCHASED_FOR_MONEY_EVENT;
                    break;
                case CurrencyType.Diamonds:
                    name = WORKPLACE_PURCHASED_FOR_DIAMONDS_EVENT;
                    break;
            }
            FB.LogAppEvent(name, 1, parameters);
            if (MafiaContext.FirebaseAvailable)
            {
                FirebaseAnalytics.LogEvent(name,
                    new Parameter(LOCATION_PARAMETER, locationType.ToString()),
                    new Parameter(WORKPLACE_TYPE_PARAMETER, workplace.GetType().Name),
                    new Parameter(NUMBER_PARAMETER, workplace.Number),
                    new Parameter(PRICE_PARAMETER, price),
                    new Parameter(CURRENCY_TYPE, currencyType.ToString())
                );
            }
            // Spending is logged under the currency actually used.
            SendCurrencySpent(currencyType, price);
        }
        public static void SendWorkplaceUpgradePurchased(LocationType locationType, Workplace workplace, long levelsCount, double price)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>()
            {
                [LOCATION_PARAMETER] = locationType.ToString(),
                [WORKPLACE_TYPE_PARAMETER] = workplace.GetType(),
                [NUMBER_PARAMETER] = workplace.Number,
                [LEVEL_PARAMETER] = workplace.Level,
                [PRICE_PARAMETER] = price,
            };
            
            // Here the value to sum is levelsCount, so buying several levels at once counts as
            // that many upgrades; the Level parameter is the workplace's level at the time of the
            // call.
            FB.LogAppEvent(UPGRADE_PURCHASED_EVENT, levelsCount, parameters);
            if (MafiaContext.FirebaseAvailable)
            {
                FirebaseAnalytics.LogEvent(UPGRADE_PURCHASED_EVENT,
                    new Parameter(LOCATION_PARAMETER, locationType.ToString()),
                    new Parameter(WORKPLACE_TYPE_PARAMETER, workplace.GetType().Name),
                    new Parameter(NUMBER_PARAMETER, workplace.Number),
                    new Parameter(LEVEL_PARAMETER, workplace.Level),
                    new Parameter(PRICE_PARAMETER, price)
                );
            }
            // Upgrades are always recorded as money spending.
            SendCurrencySpent(CurrencyType.Money, price);
        }
        
        public static void SendPremPurchaseOpened(string sku, float price)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>()
            {
                [PREM_ITEM_PARAMETER] = sku,
                [PRICE_PARAMETER] = price,
            };
            // Uses the standard Facebook checkout event with the price as the value to sum; it
            // marks the start of a premium purchase, not its completion.
            FB.LogAppEvent("fb_mobile_initiated_checkout", price, parameters);
            if (MafiaContext.FirebaseAvailable)
            {
                FirebaseAnalytics.LogEvent("fb_mobile_initiated_checkout",
                    new Parameter(PREM_ITEM_PARAMETER, sku),
                    new Parameter(PRICE_PARAMETER, price)
                );
            }
        }

        public static void SendPremItemPurchased(string sku, float price)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>()
            {
                [PREM_ITEM_PARAMETER] = sku,
                [PRICE_PARAMETER] = price,
            };
            // Completed premium purchases add their price to the Facebook sum; no currency-spent
            // event is sent for them.
            FB.LogAppEvent(PREM_ITEM_PURCHASED_EVENT, price, parameters);
            if (MafiaContext.FirebaseAvailable)
            {
                FirebaseAnalytics.LogEvent(PREM_ITEM_PURCHASED_EVENT,
                    new Parameter(PREM_ITEM_PARAMETER, sku),
                    new Parameter(PRICE_PARAMETER, price)
                );
            }
        }
    
        /// <summary>
        /// Selects both the workplace event name and the spent event name.
        /// </summary>
        public enum CurrencyType {Money, Diamonds}
    }
}
