/*
 * Holds a numeric id for a key and caches its Button at Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
public class KeyData : MonoBehaviour {

    public int data_id;
    public Button button { get; set; }

    private void Awake()
    {
        button = GetComponent<Button>();
    }
}
