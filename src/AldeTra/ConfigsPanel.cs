/*
 * Saves every SettingInput under the panel, including inactive ones, then closes the panel. It
 * then stores Core.settings as JSON under the PlayerPrefs key "Settings", which Core prefers to
 * the settings file on the next core load.
 */
using UnityEngine;

namespace AldeTra
{
    public class ConfigsPanel : MonoBehaviour
    {
        public UnityEngine.UI.Button SaveButton;
        private SettingInput[] _fields;

        void Awake()
        {
            SaveButton.onClick.AddListener(OnClick);
            _fields = GetComponentsInChildren<SettingInput>(true);
        }

        void Start()
        {
        }

        void OnClick()
        {
            for (int i = 0; i < _fields.Length; i++)
            {                
                var settingInput = _fields[i];                
                settingInput.Save();                
            }
            PlayerPrefs.SetString("Settings", JsonUtility.ToJson(Core.settings));

            gameObject.SetActive(false);            
        }
    }
}
