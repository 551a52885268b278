/*
 * Holds one predefined chat message id and sends it through its chat box when clicked. SetButton
 * stores the id, adds the click listener and writes the label into the child named Text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AldeTra
{
    public class PredefinedChatButton : MonoBehaviour
    {
        public string chatKey;
        public PredefinedChatBox chatBox;

        void TaskOnClick() 
        {
            chatBox.SendMessage(chatKey);
        }

        public void SetButton(string id, string text)
        {
            chatKey = id;
            transform.GetComponent<Button>().onClick.AddListener(TaskOnClick);
            SetText(text);
        }

        public void SetText(string value)
        {
            transform.Find("Text").GetComponent<Text>().text = value;
        }
    }
}
