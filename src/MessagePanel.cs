/*
 * Displays a text message, and any click on the panel hides it again.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MessagePanel : Panel, IPointerClickHandler
{
    public Text content;

    public void OnPointerClick(PointerEventData eventData)
    {
        Hide();
    }

    public void Show(string s)
    {
        gameObject.SetActive(true);
        content.text = s;
    }
}
