// Stands in for the spine-csharp runtime (Skeleton, slots, skins, attachments, AnimationState):
// a plain stand-in that loads no skeleton or atlas file and draws nothing. A skeleton has the slots
// its SkeletonGraphic names; a skin is made when first set and holds a region for every attachment
// name it is asked for (there is no atlas); every animation lasts the SkeletonGraphic's
// animationDuration of simulated time, then raises Complete.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Spine
{
    public class ExposedList<T> : IEnumerable<T>
    {
        public T[] Items = new T[0];
        public int Count;

        public void Add(T item)
        {
            if (Count == Items.Length)
                Array.Resize(ref Items, Math.Max(4, Count * 2));
            Items[Count++] = item;
        }

        public IEnumerator<T> GetEnumerator()
        {
            for (int i = 0; i < Count; i++)
                yield return Items[i];
        }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public abstract class Attachment
    {
        public string Name { get; private set; }
        protected Attachment(string name) { Name = name; }
    }

    public class RegionAttachment : Attachment
    {
        public float x, y, rotation, scaleX = 1, scaleY = 1, width = 1, height = 1;
        /// <summary>The four corners (x, y pairs) of the region around the bone, set by UpdateOffset.</summary>
        public readonly float[] Offset = new float[8];

        public RegionAttachment(string name) : base(name) { }

        public void UpdateOffset()
        {
            float w = width * scaleX / 2, h = height * scaleY / 2;
            double r = rotation * Math.PI / 180;
            float cos = (float)Math.Cos(r), sin = (float)Math.Sin(r);
            float[] corners = { -w, -h, -w, h, w, h, w, -h };
            for (int i = 0; i < 8; i += 2)
            {
                Offset[i] = corners[i] * cos - corners[i + 1] * sin + x;
                Offset[i + 1] = corners[i] * sin + corners[i + 1] * cos + y;
            }
        }
    }

    public class SlotData
    {
        public string name;
        /// <summary>The attachment the slot shows in the setup pose.</summary>
        public string attachmentName;
        public SlotData(string name) { this.name = name; }
    }

    public class Slot
    {
        public SlotData data;
        public Attachment Attachment { get; set; }
        public Slot(SlotData data) { this.data = data; }
    }

    public class Skin
    {
        readonly Dictionary<KeyValuePair<int, string>, Attachment> attachments = new Dictionary<KeyValuePair<int, string>, Attachment>();

        public string Name { get; private set; }
        public Skin(string name) { Name = name; }

        public void AddAttachment(int slotIndex, string name, Attachment attachment)
        {
            attachments[new KeyValuePair<int, string>(slotIndex, name)] = attachment;
        }

        /// <summary>Without an atlas every region exists: a missing one is made at the origin.</summary>
        public Attachment GetAttachment(int slotIndex, string name)
        {
            var key = new KeyValuePair<int, string>(slotIndex, name);
            Attachment found;
            if (!attachments.TryGetValue(key, out found))
                attachments[key] = found = new RegionAttachment(name);
            return found;
        }
    }

    public class Skeleton
    {
        readonly Dictionary<string, Skin> skins = new Dictionary<string, Skin>();
        public ExposedList<Slot> slots = new ExposedList<Slot>();
        public Skin skin;
        public Skin Skin { get { return skin; } }

        public Skeleton(IEnumerable<string> slotNames)
        {
            foreach (string name in slotNames)
                slots.Add(new Slot(new SlotData(name)));
        }

        public void SetSkin(string skinName)
        {
            if (!skins.TryGetValue(skinName, out skin))
                skins[skinName] = skin = new Skin(skinName);
            UpdateCache();
        }

        public void SetToSetupPose() { SetSlotsToSetupPose(); }

        /// <summary>Sets every slot back to its setup attachment.</summary>
        public void SetSlotsToSetupPose()
        {
            for (int i = 0; i < slots.Count; i++)
                slots.Items[i].Attachment = null;
            UpdateCache();
        }

        /// <summary>Resolves each empty slot's attachment from the current skin.</summary>
        public void UpdateCache()
        {
            for (int i = 0; i < slots.Count; i++)
            {
                Slot slot = slots.Items[i];
                if (slot.Attachment == null && slot.data.attachmentName != null && skin != null)
                    slot.Attachment = skin.GetAttachment(i, slot.data.attachmentName);
            }
        }
    }

    public delegate void TrackEntryDelegate(TrackEntry trackEntry);

    public class TrackEntry
    {
        public int TrackIndex { get; internal set; }
        public string AnimationName { get; internal set; }
        public bool Loop { get; internal set; }
        public float TrackTime { get; internal set; }
        public float AnimationEnd { get; internal set; }
        internal float nextComplete;
        public event TrackEntryDelegate Complete;
        internal void OnComplete() { if (Complete != null) Complete(this); }
    }

    public class AnimationState
    {
        readonly List<TrackEntry> tracks = new List<TrackEntry>();
        /// <summary>Length given to every animation set from now on.</summary>
        internal float animationDuration = 1f;

        public event TrackEntryDelegate Complete;

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            while (tracks.Count <= trackIndex)
                tracks.Add(null);
            var entry = new TrackEntry { TrackIndex = trackIndex, AnimationName = animationName, Loop = loop, AnimationEnd = animationDuration, nextComplete = animationDuration };
            tracks[trackIndex] = entry;
            return entry;
        }

        public void ClearTrack(int trackIndex)
        {
            if (trackIndex < tracks.Count)
                tracks[trackIndex] = null;
        }

        public void ClearTracks() { tracks.Clear(); }

        /// <summary>Advances every track; raises Complete each time an animation reaches its end.</summary>
        public void Update(float delta)
        {
            for (int i = 0; i < tracks.Count; i++)
            {
                TrackEntry entry = tracks[i];
                if (entry == null)
                    continue;
                entry.TrackTime += delta;
                while (entry.nextComplete >= 0 && entry.TrackTime >= entry.nextComplete && i < tracks.Count && tracks[i] == entry)
                {
                    entry.nextComplete = entry.Loop && entry.AnimationEnd > 0 ? entry.nextComplete + entry.AnimationEnd : -1;
                    entry.OnComplete();
                    if (Complete != null) Complete(entry);
                }
            }
        }
    }
}
