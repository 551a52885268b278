/*
 * Serializable keeper catalogue: base, equipment and head lists of KeeperObject, each entry
 * holding an id, skin name, slot names and a type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class KeeperList
{
    public List<KeeperObject> baase;
    public List<KeeperObject> equipment;
    public List<KeeperObject> head;
    public KeeperList(){}
}

[Serializable]
public class KeeperObject
{
    public string id;
    public string skin;
    public string classe;
    public List<string> slots;
    public int id_type;
    public string type;

    public KeeperObject() {}

    /// <summary>
    /// Parses one entry with JsonUtility; fields absent from the JSON keep their default values.
    /// </summary>
    public static KeeperObject CreateFromJSON(string jsonString) {
        return JsonUtility.FromJson<KeeperObject>(jsonString);
    }
}
