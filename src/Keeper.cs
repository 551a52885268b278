/*
 * Dresses a goalkeeper Spine skeleton by copying head and equipment attachments from their own
 * skins into the base skin. updateKeeper normalises the ids, and setKeeper then reads the keeper's
 * type, base, head and equipment entries through KeeperData. For each slot the head and equipment
 * list, changeAttachment moves the chosen attachment to the base attachment's position and
 * rotation. It then adds that attachment to the base skin and makes it the slot's setup
 * attachment.
 */
using Spine.Unity;
using Spine;

using UnityEngine;
using UnityEngine.EventSystems;


using AldeTra;

public class Keeper {
    private int _id;
    private int _type = 1;
    private KeeperObject _baseInfo;
    private KeeperObject _keeperInfo;
    private SkeletonGraphic _skeletonGK;

    public KeeperData keeperData;
    public int _equipmentId;
    public KeeperObject _equipmentInfo;

    public Keeper(SkeletonGraphic skeletonGK, int id, int equipmentId, bool hideGoalkeeper = false) {
        keeperData = new KeeperData();

        updateKeeper (skeletonGK, id, equipmentId, hideGoalkeeper);
    }

    public void updateKeeper(SkeletonGraphic skeletonGK, int id, int equipmentId, bool hideGoalkeeper = false) {
        _skeletonGK = skeletonGK;
        // Ids below 1 become 1 and an equipment id of 0 becomes 1; a negative equipment id is kept
        // as given.
        _id = id < 1 ? 1 : id;
        _equipmentId = equipmentId != 0 ? equipmentId : 1;

        if (hideGoalkeeper) {
            // Hiding replaces the id with 12 after the clamp.
            _id = 12;
        }

        setKeeper ();
    }

    private void setKeeper() {
        // The head entry's id_type chooses which base entry supplies the body skin.
        _type = keeperData.getType(_id);

        _baseInfo = keeperData.getBaseData(_type);
        _keeperInfo = keeperData.getHeadData(_id);
        _equipmentInfo = keeperData.getEquipmentData(_equipmentId);
        updateSkeleton ();
    }

    private void updateSkeleton() {
        foreach (string slotName in _keeperInfo.slots) {
            changeAttachment(_baseInfo.skin, slotName, _keeperInfo.skin, slotName);
        }

        // Equipment is applied after the head, so when both list a slot the equipment attachment
        // wins.
        foreach (string slotName in _equipmentInfo.slots) {
            changeAttachment(_baseInfo.skin, slotName, _equipmentInfo.skin, slotName);
        }
    }

    /// <summary>
    /// Both callers pass the same slot name twice, so both indexes end up equal. When no slot
    /// matches, both stay 0 and slot 0 is used.
    /// </summary>
    private void changeAttachment(string skinBase, string baseAttachmentName, string skinSelected, string selectedAttachmentName) {
        int i = 0;

        int base_index = 0;
        int selected_index = 0;

        //search skeleton
        foreach (Slot slot in _skeletonGK.Skeleton.slots) {
            // The last slot with a matching name wins.
            if (slot.data.name == baseAttachmentName) {
                base_index = i;
            }
            if (slot.data.name == selectedAttachmentName) {
                selected_index = i;
            }

            i++;
        }

        //init skin for search default
        _skeletonGK.Skeleton.SetSkin(skinBase);

        // Skin attachments are keyed by slot index and name, so these lookups depend on the
        // indexes found above.
        var region_attachment = _skeletonGK.Skeleton.Skin.GetAttachment(base_index, baseAttachmentName) as RegionAttachment;

        //init skin for new object
        _skeletonGK.Skeleton.SetSkin(skinSelected);

        var new_attachment = (RegionAttachment)_skeletonGK.Skeleton.skin.GetAttachment(selected_index, selectedAttachmentName);

        //define new obj to region
        new_attachment.x = region_attachment.x;
        new_attachment.y = region_attachment.y;
        new_attachment.rotation = region_attachment.rotation;
        new_attachment.UpdateOffset();

        //update skin
        _skeletonGK.Skeleton.SetSkin(skinBase);
        _skeletonGK.Skeleton.skin.AddAttachment(base_index, new_attachment.Name, new_attachment);

        //update slot
        Slot[] slotsList = _skeletonGK.Skeleton.slots.Items;
        Slot baseSlot = slotsList[base_index];
        // Changing the slot data's default attachment name makes SetSlotsToSetupPose show the new
        // attachment.
        baseSlot.data.attachmentName = new_attachment.Name;

        //update model
        _skeletonGK.Skeleton.SetSlotsToSetupPose();
        _skeletonGK.Skeleton.UpdateCache();
    }
}
