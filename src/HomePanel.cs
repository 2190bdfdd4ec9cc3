/*
 * Main menu panel. Refresh shows the total stars summed over every level of every subject in
 * Game.userData. The buttons switch panels through the static UI references and play a click
 * sound. The settings button shows or hides the sound and music toggles. On opening, it syncs the
 * toggles from AudioManager's mute flags, and the change handlers write the inverted value back.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class HomePanel : Panel
{
    public Text textStar;
    public Toggle toggleSound;
    public Toggle toggleMusic;

	void Start ()
    {
        // The toggles start hidden, and ButtonSet_Click reveals them.
        toggleSound.gameObject.SetActive(false);
        toggleMusic.gameObject.SetActive(false);

        Refresh();

        SDK.GameBannerADprestrain();
    }

    public override void Show()
    {
        base.Show();
        Refresh();
    }

    /// <summary>
    /// Leaves the text unchanged if no user data is loaded. Example: stars {3,4,0,…} in one subject
    /// and {2,0,…} in another give 9.
    /// </summary>
    public void Refresh()
    {
        if (Game.userData == null)
        {
            return;
        }

        int star = 0;
        var list = Game.userData.subjects;
        for (int i = 0, n = list.Count; i < n; i++)
        {
            var t = list[i];
            for (int j = 0, k = t.stars.Length; j < k; j++)
            {
                star += t.stars[j];
            }
        }
        textStar.text = star.ToString();
    }

    public void ButtonStart_Click()
    {
        Hide();
        UI.modePanel.Show();
        AudioManager.PlaySound("click");
    }

    public void ButtonAD_Click()
    {
        Debug.Log("ButtonAD_Click");
        AudioManager.PlaySound("click");
    }

    public void ButtonShare_Click()
    {
        UI.sharePanel.Show();
        AudioManager.PlaySound("click");
    }

    public void ButtonRank_Click()
    {
        Debug.Log("ButtonRank_Click");
        AudioManager.PlaySound("click");
    }

    public void ButtonSet_Click()
    {
        AudioManager.PlaySound("click");
        if (toggleSound.gameObject.activeSelf)
        {
            toggleSound.gameObject.SetActive(false);
            toggleMusic.gameObject.SetActive(false);
        }
        else
        {
            toggleSound.gameObject.SetActive(true);
            toggleMusic.gameObject.SetActive(true);
            // A toggle that is on means not muted, so the mute flags are inverted here and in the
            // change handlers below.
            toggleMusic.isOn = !AudioManager.MusicMute;
            toggleSound.isOn = !AudioManager.SoundMute;
        }
    }

    public void ToggleSound_Changed(bool b)
    {
        Debug.Log("ToggleSound_Changed");
        AudioManager.SetSoundMute(!b);
        AudioManager.PlaySound("click");
    }

    public void ToggleMusic_Changed(bool b)
    {
        Debug.Log("ToggleMusic_Changed");
        AudioManager.PlaySound("click");
        AudioManager.SetMusicMute(!b);
    }
}
