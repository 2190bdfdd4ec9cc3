/*
 * Image-based on/off toggle driven by clicks. Each click flips isOn, which swaps the sprite, then
 * passes the new value to onValueChanged if a handler is set.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ImageToggle : MonoBehaviour, IPointerClickHandler
{
    public Image image;
    public Sprite disableSprite;
    public Sprite enableSprite;
    public UnityAction<bool> onValueChanged;

    bool _isOn;
    public bool isOn
    {
        get
        {
            return _isOn;
        }
        // Setting isOn from code changes the sprite but never raises onValueChanged.
        set
        {
            _isOn = value;
            image.sprite = _isOn ? enableSprite : disableSprite;
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        isOn = !isOn;
        if(onValueChanged != null)
        {
            onValueChanged(isOn);
        }
    }
}
