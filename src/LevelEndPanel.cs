/*
 * Result screen after a level. SetData shows the level icon and lights one star image per earned
 * star, up to four; four stars also shows the medal. It reveals an effect 1s later at three or
 * more stars, and shows a subject tip on level 12 with one to three stars. Show plays a drop
 * animation and an idle animation every 5s, which Hide cancels. The buttons return to the level
 * list, advance levId (capped at 12), or replay the level.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class LevelEndPanel : Panel
{
    public Button btnNext;
    public Image imageIcon;
    public Image[] stars;
    public Animator frameAni;
    public GameObject effect;
    public Image imageMedal;
    public GameObject subjectTips;

    public override void Show()
    {
        gameObject.SetActive(true);

        frameAni.Play("Drop", 0, 0);
        // Runs first after 5s, then every 5s; CancelInvoke in Hide stops it.
        InvokeRepeating("FrameAni_PlayIdle", 5, 5);

        imageIcon.rectTransform.localRotation = Quaternion.identity;
    }

    public override void Hide()
    {
        base.Hide();

        CancelInvoke();
        frameAni.Stop();

        imageIcon.rectTransform.localRotation = Quaternion.identity;
    }

    public void SetData(Sprite icon, int star)
    {
        // Next is offered only after at least one star and only below level 12, the last of the 12
        // star slots per subject.
        btnNext.gameObject.SetActive(star > 0 && Game.userData.levId < 12);
        imageIcon.enabled = true;
        imageIcon.sprite = icon;
        imageIcon.SetNativeSize();
        stars[0].enabled = star > 0;
        stars[1].enabled = star > 1;
        stars[2].enabled = star > 2;
        stars[3].enabled = star > 3;
        imageMedal.enabled = star > 3;

        effect.SetActive(false);
        if (star > 2)
        {
            DOVirtual.DelayedCall(1, () => { effect.SetActive(true); });
        }

        subjectTips.SetActive(false);
        // Level 12 with 1–3 stars: the tip grows from zero width to full after a 1s delay.
        if (Game.userData.levId == 12 && star > 0 && star < 4)
        {
            subjectTips.SetActive(true);
            subjectTips.transform.localScale = new Vector3(0, 1, 1);
            subjectTips.transform.DOScale(Vector3.one, 0.1f).SetDelay(1);
        }
    }

    void FrameAni_PlayIdle()
    {
        frameAni.Play("Idle", 0, 0);
    }

    public void ButtonBack_Click()
    {
        UI.gamePanel.Hide();
        UI.levelEndPanel.Hide();
        UI.levelPanel.Show();
        AudioManager.PlaySound("click");
    }

    public void ButtonNext_Click()
    {
        Hide();
        if (Game.userData.levId < 12)
        {
            Game.userData.levId++;
        }
        Game.StartLevel();
        AudioManager.PlaySound("click");
    }

    public void ButtonRestart_Click()
    {
        Game.StartLevel();
        AudioManager.PlaySound("click");
    }

    public void ButtonShare_Click()
    {
        AudioManager.PlaySound("click");
    }
}
