/*
 * Share popup. Both share buttons only log and play a click sound, and the close button hides the
 * panel.
 */
using UnityEngine;

public class SharePanel : Panel
{


	void Start ()
    {
		
	}
	
	void Update ()
    {
		
	}

    public void ButtonQQ_Click()
    {
        Debug.Log("ButtonQQ_Click");
        AudioManager.PlaySound("click");
    }

    public void ButtonWX_Click()
    {
        Debug.Log("ButtonWX_Click");
        AudioManager.PlaySound("click");
    }

    public void ButtonClose_Click()
    {
        Hide();
        AudioManager.PlaySound("click");
    }
}
