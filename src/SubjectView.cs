/*
 * Shows one subject's level buttons. Start routes every child LevelButton's click here. Refresh
 * unlocks each button whose levId is at most the subject's maxLevel, loading its icon, stars and
 * medal, and locks the rest.
 */
using UnityEngine;

public class SubjectView : MonoBehaviour
{
    public SubjectType type;

    void Start ()
    {
        var btns = GetComponentsInChildren<LevelButton>(true);
        for (int i = 0, n = btns.Length; i < n; i++)
        {
            btns[i].onclick = this.LevelButton_Click;
        }
	}

    void LevelButton_Click(LevelButton sender)
    {
        AudioManager.PlaySound("click");
        if (sender.IsLocked)
        {
            // Tapping a locked level only shows a message.
            UI.messagePanel.Show("通过上一关后解锁");
        }
        else
        {
            // The chosen level is stored in user data before StartLevel is called.
            Game.userData.levId = sender.levId;
            Game.StartLevel();
            UI.levelPanel.Hide();
        }
    }

    public void Refresh()
    {
        var subject = Game.userData.subjects.Find((Subject p) => { return p.type == type; });

        var btns = GetComponentsInChildren<LevelButton>(true);
        for (int i = 0, n = btns.Length; i < n; i++)
        {
            var btn = btns[i];
            if (btn.levId <= subject.maxLevel)
            {
                string s = string.Format("ImageData/{0}/{1}/full", type, btn.levId);
                btn.Icon = Resources.Load<Sprite>(s);
                // levId is 1-based, so level 1 reads stars[0].
                btn.Stars = subject.stars[btn.levId - 1];
                btn.Medal = btn.Stars > 3;
                btn.IsLocked = false;
            }
            else
            {
                btn.IsLocked = true;
            }
        }
    }
}
