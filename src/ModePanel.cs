/*
 * Mode select screen with classic (mode 1) and endless (mode 2). A press-and-release drag of more
 * than 200 pixels swaps which button is in front. The front button is full size and interactable;
 * the other shrinks to 0.8 and moves aside. Refresh shows the total stars and picks the locked or
 * unlocked endless sprite from userData.endlessState. Choosing endless while locked opens a dialog
 * whose unlock button calls SDK.Pay. Otherwise the chosen mode is written to Game.userData.mode
 * before switching panels.
 */
using UnityEngine;
using UnityEngine.UI;

public class ModePanel : Panel
{
    public Text textStar;
    public Text textMode;
    public Button btnClassics;
    public Button btnEndless;
    public Sprite endlessSprite;
    public Sprite endlessLockSprite;
    public GameObject endlessDialog;

    /// <summary>
    /// 1 means the classic button is in front, 2 means endless; Start and ChangeMode keep the
    /// buttons' layout matching this value.
    /// </summary>
    protected int mode = 1;
    private Vector3 pos;

    void Start ()
    {
        this.mode = 1;
        this.textMode.text = "1 / 2";
        this.btnClassics.interactable = true;
        this.btnClassics.transform.localScale = new Vector3(1, 1, 1);
        (this.btnClassics.transform as RectTransform).anchoredPosition = new Vector2(-50, 0);
        // Placed last among its siblings so the front button draws over the other.
        this.btnClassics.transform.SetAsLastSibling();

        this.btnEndless.interactable = false;
        this.btnEndless.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        (this.btnEndless.transform as RectTransform).anchoredPosition = new Vector2(150, 0);
    }

    private void ChangeMode()
    {
        AudioManager.PlaySound("click");
        if (this.mode == 1)
        {
            this.mode = 2;
            this.textMode.text = "2 / 2";
            this.btnClassics.interactable = false;
            this.btnClassics.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            (this.btnClassics.transform as RectTransform).anchoredPosition = new Vector2(-150, 0);

            this.btnEndless.interactable = true;
            this.btnEndless.transform.localScale = new Vector3(1, 1, 1);
            (this.btnEndless.transform as RectTransform).anchoredPosition = new Vector2(50, 0);
            this.btnEndless.transform.SetAsLastSibling();
        }
        else
        {
            this.mode = 1;
            this.textMode.text = "1 / 2";
            this.btnClassics.interactable = true;
            this.btnClassics.transform.localScale = new Vector3(1, 1, 1);
            (this.btnClassics.transform as RectTransform).anchoredPosition = new Vector2(-50, 0);
            this.btnClassics.transform.SetAsLastSibling();

            this.btnEndless.interactable = false;
            this.btnEndless.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            (this.btnEndless.transform as RectTransform).anchoredPosition = new Vector2(150, 0);
        }
    }

    void Update()
    {
        // Swipes are ignored while the unlock dialog is open, so a drag over it does not switch
        // modes.
        if (this.endlessDialog.activeSelf)
        {
            return;
        }
        if (Input.GetMouseButtonDown(0))
        {
            this.pos = Input.mousePosition;
        }
        else if (Input.GetMouseButtonUp(0))
        {
            // Screen-pixel distance between press and release, in either direction. Press at
            // (100,300) and release at (400,300) gives 300, which switches the mode.
            float dis = Vector3.Distance(Input.mousePosition, this.pos);
            if (dis > 200)
            {
                this.ChangeMode();
            }
        }
    }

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

        // endlessState 0 means locked; UserData.UpdateSubject sets it to 1 when level 12 of any
        // subject earns a star.
        bool state = Game.userData.endlessState == 0;
        btnEndless.GetComponent<Image>().sprite = state ? endlessLockSprite : endlessSprite;
    }

    public void ButtonBack_Click()
    {
        Hide();
        UI.homePanel.Show();
        AudioManager.PlaySound("click");
    }

    public void ButtonClassics_Click()
    {
        Game.userData.mode = PlayMode.LEVEL;
        UI.modePanel.Hide();
        UI.levelPanel.Show();
        AudioManager.PlaySound("click");
    }

    public void ButtonEndless_Click()
    {
        AudioManager.PlaySound("click");

        bool state = Game.userData.endlessState == 0;
        if (state)
        {
            endlessDialog.SetActive(true);
            endlessDialog.transform.SetAsLastSibling();
        }
        else
        {
            // The mode is recorded in user data before the game panel is shown and the endless run
            // is started.
            Game.userData.mode = PlayMode.ENDLESS;
            UI.modePanel.Hide();
            UI.gamePanel.Show();
            Game.StartEndless();
        }
    }

    public void ButtonEndlessUnlock_Click()
    {
        SDK.Pay(1, gameObject);
    }

    /// <summary>
    /// Refresh re-reads endlessState, so the endless sprite changes only if that state has changed.
    /// </summary>
    public void buySucces()
    {
        Refresh();
        endlessDialog.SetActive(false);
    }

    public void ButtonEndlessCancel_Click()
    {
        endlessDialog.SetActive(false);
    }

    public override void Show()
    {
        base.Show();
        Refresh();
    }
}
