// Stand-in for the Spine runtime's skeleton (Spine.Skeleton, SkeletonData, Skin, Slot, Attachment,
// ExposedList): slots with their alpha and attachment, the current skin, and the skins that
// SimulatedData names. With no skeleton file, every slot name exists (made on first lookup).
using System;
using System.Collections;
using System.Collections.Generic;

namespace Spine
{
    public class Attachment
    {
        internal Attachment(string name) { Name = name; }

        internal string Name { get; }
    }

    public class Slot
    {
        internal Slot(string name) { Name = name; }

        internal string Name { get; }
        internal Attachment Attachment;

        /// The slot colour's alpha; 0 hides what the slot shows.
        public float A { get; set; } = 1f;

        internal void SetToSetupPose()
        {
            A = 1f;
            Attachment = new Attachment(Name);
        }
    }

    public class Skin
    {
        internal Skin(string name) { Name = name; }

        public string Name { get; }
    }

    /// A list whose items can be enumerated.
    public class ExposedList<T> : IEnumerable<T>
    {
        private readonly List<T> _items = new List<T>();

        internal void Add(T item) => _items.Add(item);
        public IEnumerator<T> GetEnumerator() => _items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class SkeletonData
    {
        internal SkeletonData()
        {
            foreach (string name in SimulatedData.SkinNames())
                Skins.Add(new Skin(name));
        }

        public ExposedList<Skin> Skins { get; } = new ExposedList<Skin>();
    }

    public class Skeleton
    {
        private readonly Dictionary<string, Slot> _slots = new Dictionary<string, Slot>();

        internal Skeleton(SkeletonData data) { Data = data; }

        public SkeletonData Data { get; }
        public bool FlipX { get; set; }
        internal Skin Skin { get; private set; }

        public Slot FindSlot(string slotName)
        {
            if (slotName == null)
                throw new ArgumentNullException(nameof(slotName));
            if (!_slots.TryGetValue(slotName, out Slot slot))
            {
                slot = new Slot(slotName);
                slot.SetToSetupPose();
                _slots.Add(slotName, slot);
            }
            return slot;
        }

        /// Wears the named skin; as in Spine, a name that the skeleton's data lack is an error.
        public void SetSkin(string skinName)
        {
            foreach (Skin skin in Data.Skins)
            {
                if (skin.Name == skinName)
                {
                    Skin = skin;
                    return;
                }
            }
            throw new ArgumentException("Skin not found: " + skinName, nameof(skinName));
        }

        /// Sets the slot's attachment by name; null removes it.
        public void SetAttachment(string slotName, string attachmentName)
        {
            FindSlot(slotName).Attachment = attachmentName == null ? null : new Attachment(attachmentName);
        }

        public void SetToSetupPose() => SetSlotsToSetupPose();

        public void SetSlotsToSetupPose()
        {
            foreach (Slot slot in _slots.Values)
                slot.SetToSetupPose();
        }
    }
}
