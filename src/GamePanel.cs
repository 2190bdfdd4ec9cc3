/*
 * In-game HUD with two titles, a menu holding music and sound toggles, a fade overlay and an
 * animated result view. Game calls Clear, Show and the title setters when a level or endless layer
 * starts. ShowResult plays the star and message animation after a draw. While IsDrawing is true,
 * the menu and tips buttons are disabled, and Show resets it to false.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;

public class GamePanel : Panel
{
    public GameObject menuView;
    public GameObject resultView;

    public Button btnMenu;
    public Button btnTips;
    public Text textTitle;
    public Text textTitle2;

    public ImageToggle toggleMusic;
    public ImageToggle toggleAudio;

    public Image imgMsg1;
    public Text textMsg1;
    public Image imgMsg1bg;

    public Image imgMsg2;
    public Text textMsg2;
    public Image imgMsg2bg;

    public RectTransform msg2TFM;

    public GameObject[] stars;

    public Sprite[] msg1bgs;
    public Sprite[] msg2bgs;

    public Sprite[] msg1Sprites;
    public Sprite[] msg2Sprites;

    public Sprite star0b;

    public GameObject perfactEffect;

    public Image imageFade;

    /// <summary>
    /// Backing field for IsDrawing; Show sets it through the property so the button states follow
    /// it.
    /// </summary>
    bool isDrawing;

    // Use this for initialization
    void Start()
    {
        // Assigned with = rather than added, so these replace any other handler already on the
        // toggles.
        toggleMusic.onValueChanged = ToggleMusic_Changed;
        toggleAudio.onValueChanged = ToggleAudio_Changed;
        menuView.SetActive(false);
        resultView.SetActive(false);
    }

    /// <summary>
    /// star indexes msg1Sprites and msg2Sprites directly, so those arrays need at least star+1
    /// entries. The branches below handle 0 to 4, with 4 as the perfect case. bShort replaces the
    /// second message with star0b after the star-based choice.
    /// </summary>
    public void ShowResult(int star, bool bShort)
    {
        resultView.SetActive(true);
        imgMsg1bg.gameObject.SetActive(true);
        imgMsg2bg.gameObject.SetActive(true);
        perfactEffect.SetActive(false);
        // Four stars shows the perfect effect and hides both message backgrounds. One to three
        // stars use background index 1, and zero stars use index 0.
        if (star == 4)
        {
            perfactEffect.SetActive(true);
            imgMsg1bg.gameObject.SetActive(false);
            imgMsg2bg.gameObject.SetActive(false);
        }
        else if (star > 0)
        {
            imgMsg1bg.sprite = msg1bgs[1];
            imgMsg2bg.sprite = msg2bgs[1];
        }
        else
        {
            imgMsg1bg.sprite = msg1bgs[0];
            imgMsg2bg.sprite = msg2bgs[0];
        }
        imgMsg1.enabled = true;
        imgMsg2.enabled = true;
        imgMsg1.sprite = msg1Sprites[star];
        imgMsg2.sprite = msg2Sprites[star];

        if (bShort)
        {
            imgMsg2.sprite = star0b;
        }

        textMsg1.gameObject.SetActive(false);
        textMsg2.gameObject.SetActive(false);
        // In endless mode a result below three stars shows the text objects instead of the message
        // images. This matches Game ending the run at two stars or fewer.
        if (Game.userData.mode == PlayMode.ENDLESS && star < 3)
        {
            imgMsg1.enabled = false;
            imgMsg2.enabled = false;
            textMsg1.gameObject.SetActive(true);
            textMsg2.gameObject.SetActive(true);
        }
        // Message one starts at x 600 and bounces in to x 70 over 0.5 s. Message two then grows
        // from zero width to full width in 0.1 s, after a 0.5 s delay.
        imgMsg1.rectTransform.anchoredPosition = new Vector2(600, 57);
        imgMsg1.rectTransform.DOAnchorPosX(70, 0.5f).SetEase(Ease.OutBounce);

        msg2TFM.localScale = new Vector3(0, 1, 1);
        msg2TFM.DOScale(1, 0.1f).SetDelay(0.5f);

        // Star slot N is active only when star > N-1; for example, star 2 activates the first two
        // slots.
        stars[0].SetActive(star > 0);
        stars[1].SetActive(star > 1);
        stars[2].SetActive(star > 2);
        stars[3].SetActive(star > 3);

        // Each slot's first child is collapsed to zero scale. After a staggered delay of 0.5, 0.7,
        // 0.9 or 1.1 s it jumps to scale 3, 50 units below its place, then settles to scale 1 at y
        // 0 over 0.2 s.
        RectTransform star1 = stars[0].transform.GetChild(0) as RectTransform;
        star1.localScale = new Vector3(0, 0, 0);
        DOVirtual.DelayedCall(0.5f, () =>
        {
            star1.localScale = new Vector3(3f, 3f, 3f);
            star1.anchoredPosition = new Vector2(0, -50);
            star1.DOScale(1f, 0.2f);
            star1.DOAnchorPosY(0, 0.2f).SetEase(Ease.OutBack);
        });
        RectTransform star2 = stars[1].transform.GetChild(0) as RectTransform;
        star2.localScale = new Vector3(0, 0, 0);
        DOVirtual.DelayedCall(0.7f, () =>
        {
            star2.localScale = new Vector3(3f, 3f, 3f);
            star2.anchoredPosition = new Vector2(0, -50);
            star2.DOScale(1f, 0.2f);
            star2.DOAnchorPosY(0, 0.2f).SetEase(Ease.OutBack);
        });
        RectTransform star3 = stars[2].transform.GetChild(0) as RectTransform;
        star3.localScale = new Vector3(0, 0, 0);
        DOVirtual.DelayedCall(0.9f, () =>
        {
            star3.localScale = new Vector3(3f, 3f, 3f);
            star3.anchoredPosition = new Vector2(0, -50);
            star3.DOScale(1f, 0.2f);
            star3.DOAnchorPosY(0, 0.2f).SetEase(Ease.OutBack);
        });
        RectTransform star4 = stars[3].transform.GetChild(0) as RectTransform;
        star4.localScale = new Vector3(0, 0, 0);
        DOVirtual.DelayedCall(1.1f, () =>
        {
            star4.localScale = new Vector3(3f, 3f, 3f);
            star4.anchoredPosition = new Vector2(0, -50);
            star4.DOScale(1f, 0.2f);
            star4.DOAnchorPosY(0, 0.2f).SetEase(Ease.OutBack);
        });
    }

    public void SetTitle(string title)
    {
        textTitle.text = title;
    }

    public void SetTitle2(string title)
    {
        textTitle2.text = title;
    }

    public void ButtonMenu_Click()
    {
        menuView.SetActive(true);
        AudioManager.PlaySound("click");
        // A toggle shows on when its channel is not muted. Setting isOn only changes the sprite
        // and does not fire onValueChanged, so syncing here does not re-mute anything.
        toggleAudio.isOn = !AudioManager.SoundMute;
        toggleMusic.isOn = !AudioManager.MusicMute;
    }

    public void ButtonTips_Click()
    {
        AudioManager.PlaySound("click");
    }

    public void ButtonClose_Click()
    {
        menuView.SetActive(false);
        AudioManager.PlaySound("click");
    }

    public void ButtonLevel_Click()
    {
        Hide();
        UI.levelPanel.Show();
        UI.guidePanel.Hide();
        AudioManager.PlaySound("click");
    }

    /// <summary>
    /// b is the toggle's new on state, so the mute flag is its inverse.
    /// </summary>
    public void ToggleMusic_Changed(bool b)
    {
        AudioManager.PlaySound("click");
		AudioManager.SetMusicMute(!b);
    }
 
    public void ToggleAudio_Changed(bool b)
    {
		AudioManager.SetSoundMute(!b);
        AudioManager.PlaySound("click");
    }

    public override void Show()
    {
        base.Show();
        IsDrawing = false;
    }

    /// <summary>
    /// Unlike the base Hide, this also closes the menu and result views, so they are not still open
    /// when the panel next appears.
    /// </summary>
    public override void Hide()
    {
        gameObject.SetActive(false);
        menuView.SetActive(false);
        resultView.SetActive(false);
    }

    /// <summary>
    /// Fades the overlay from transparent to white and back again. The two yoyo loops take t
    /// seconds each, 0.02 s in total by default.
    /// </summary>
    public void Clear(float t = 0.01f)
    {
        menuView.SetActive(false);
        resultView.SetActive(false);
        imageFade.color = new Color(1, 1, 1, 0);
        imageFade.DOColor(Color.white, t).SetEase(Ease.Linear).SetLoops(2, LoopType.Yoyo);
    }

    public bool IsDrawing
    {
        get
        {
            return isDrawing;
        }

        set
        {
            isDrawing = value;
            btnMenu.interactable = !isDrawing;
            btnTips.interactable = !isDrawing;
        }
    }
}
