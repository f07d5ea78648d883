/*
 * Shows a message by activating a panel and writing the string into the first Text under it. Null
 * or empty strings leave the panel unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextManager : MonoBehaviour
{
    [SerializeField] GameObject textObject;
    Text textMessage;
    // Use this for initialization
    void Start()
    {
        textMessage = textObject.GetComponentInChildren<Text>();
    }

    public void ShowText(string text)
    {
        if (string.IsNullOrEmpty(text)) return;
        textObject.SetActive(true);
        // Looks the Text up on every call, so ShowText works even before Start has run.
        textObject.GetComponentInChildren<Text>().text = text;
    }
}
