/*
 * Passes a UI button press to a listener as this button's stored index, so one handler can serve
 * many buttons; with no listener set, a press does nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ImageButton : MonoBehaviour
{
    public int index;
    public Image img;

    public UnityAction<int> onclick;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Button_Click()
    {
        if (onclick != null)
        {
            onclick(index);
        }
    }
}
