/*
 * Reads keeper head, base and equipment entries from a static KeeperList taken from the game data
 * on first construction. Ids are 1-based list positions.
 */
using UnityEngine;

using System;

using AldeTra;

public class KeeperData
{
    private static int BASE;
    private static int HEAD = 2;

    public static KeeperList kList;

    public KeeperData() {
        loadPQJSON ();
    }

    private void loadPQJSON()
    {
        // kList is static and loaded only once, so all later KeeperData instances share it.
        if (kList == null) {
            kList = Core.main.gameData.keeperList;
        }
    }

    /// <summary>
    /// Ids below 1 become 1; ids past the end go to Count, so the last head is used.
    /// </summary>
    public int getType(int id) {
        if (id <= 1) {
            id = 1;
        }
        if (id-1 >= kList.head.Count) {
            id = kList.head.Count;
        }

        return kList.head [id - 1].id_type;
    }

    /// <summary>
    /// Does no clamping, so the id must be between 1 and the equipment count.
    /// </summary>
    public KeeperObject getEquipmentData(int id) {
        return kList.equipment [id-1];
    }

    public KeeperObject getHeadData(int id) {
        if (id <= 1) {
            id = 1;
        }
        if (id-1 >= kList.head.Count) {
            id = kList.head.Count;
        }
        return kList.head [id - 1];
    }

    /// <summary>
    /// Does no clamping, so the id must be between 1 and the base count.
    /// </summary>
    public KeeperObject getBaseData(int id) {
        return kList.baase [id - 1];
    }

    public KeeperList getAllData() {
        return kList;
    }
}
