// Part of the Spine runtime stand-in (no counterpart in Spine): with no skeleton files, this one
// table says how long every animation lasts, which named events it raises, and which skins every
// skeleton holds.
using System.Collections.Generic;

namespace Spine
{
    internal static class SimulatedData
    {
        /// Seconds that every animation lasts (Animation.Duration).
        public const float DefaultDuration = 1f;

        /// Named events raised on AnimationState.Event, at a fraction of the animation's duration
        /// (each cycle of a looping one). The game listens only in RobberController.HandleEvent:
        /// - "idle_shot_right" (the robber's looping shooting while he robs, Mine): "shot" halfway
        ///   through each cycle, which plays the gun sound.
        /// - "bag_drop_left" (the robber puts the bag down at the start point, Return): "drop" near
        ///   the end, before Complete, which credits the load to the robbery and broadcasts
        ///   MessageKeys_robber_bag_dropped; the collector's trips start from that message.
        /// The collector ("grab", "drop", "bag_get") and the delivery man ("grab_left",
        /// "drop_right") go on through TrackEntry.Complete alone, which every animation raises.
        public static readonly Dictionary<string, (string name, float at)[]> Events =
            new Dictionary<string, (string name, float at)[]>
            {
                ["idle_shot_right"] = new[] { ("shot", 0.5f) },
                ["bag_drop_left"] = new[] { ("drop", 0.8f) },
            };

        /// Skins of every skeleton: "default"; "gold_1".."gold_9" (RobberController: bank robbers
        /// wear "gold_" + SkinNumber; CollectorController: bank collectors wear the floor's
        /// BankFloorSkin skin name, so the bank floor skins are named the same way);
        /// "manager_1".."manager_10" (ManagerView shows a skeleton only if its data hold the
        /// ManagersViewSetup skin name of the manager's view type).
        public static IEnumerable<string> SkinNames()
        {
            yield return "default";
            for (int i = 1; i <= 9; i++)
                yield return "gold_" + i;
            for (int i = 1; i <= 10; i++)
                yield return "manager_" + i;
        }
    }
}
