/*
 * Registers a plain and a Bundle listener on one key: a broadcast carrying n = 3 calls both,
 * giving (1, 3), and once both are removed a second broadcast leaves the counts unchanged.
 */
using Mafia.Library;
using Xunit;

namespace Mafia.Tests
{
    public class MessengerTests
    {
        [Fact]
        public void BroadcastReachesBothKindsOfListenerUntilRemoved()
        {
            const string key = "MessengerTests_key";
            int plain = 0, withBundle = 0;
            System.Action onPlain = () => plain++;
            System.Action<Bundle> onBundle = b => withBundle += b.Get<int>("n");
            Messenger.AddListener(key, onPlain);
            Messenger.AddListener(key, onBundle);

            Messenger.Broadcast(key, new Bundle().Set("n", 3));
            Assert.Equal((1, 3), (plain, withBundle));

            Messenger.RemoveListener(key, onPlain);
            Messenger.RemoveListener(key, onBundle);
            Messenger.Broadcast(key, new Bundle().Set("n", 3));
            Assert.Equal((1, 3), (plain, withBundle));
        }
    }
}
