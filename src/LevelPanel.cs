/*
 * Level select screen for one subject at a time. When the ScrollView centers a child, that child's
 * SubjectView type becomes the current subject. Refresh then writes the subject's title, its index
 * out of 4, and its star and medal totals. It also stores the type in Game.userData.subType and
 * refreshes every SubjectView, including inactive ones.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelPanel : Panel
{
    public SubjectType subjectType;
    public Text textMedal;
    public Text textStar;
    public Text textIndex;
    public Text textSubject;
    public Transform point;

	/// <summary>
	/// Indexed by (int)SubjectType, so the order must match the enum's four values.
	/// </summary>
	public string[] subjects = new string[]
    {
        "动物专题",
        "打扮专题",
        "水果专题",
        "家具专题",
    };

    void Start()
    {
        point.SetSiblingIndex(0);

        GetComponentInChildren<ScrollView>().onCenter += (Transform p) =>
        {
            var sv = p.GetComponent<SubjectView>();
            this.subjectType = sv.type;
            this.Refresh();
        };
    }

    public override void Show()
    {
        base.Show();
        Refresh();
    }

    public void Refresh()
    {
        textSubject.text = subjects[(int)subjectType];
        textIndex.text = string.Format("{0}/4", (int)subjectType + 1);
        // The point indicator's sibling index follows the subject index, from 0 to 3.
        point.SetSiblingIndex((int)subjectType);

        int starSum = 0;
        int medalSum = 0;

        Game.userData.subType = this.subjectType;
        var subject = Game.userData.subjects.Find((Subject p) => { return p.type == subjectType; });
        for (int i = 0, n = subject.stars.Length; i < n; i++)
        {
            var star = subject.stars[i];
            starSum += star;
            // Four stars counts as a medal: stars {4,3,4,0,…} give 11 stars and 2 medals.
            if (star > 3)
                medalSum++;
        }

        textStar.text = starSum.ToString();
        textMedal.text = medalSum.ToString();

        var list = GetComponentsInChildren<SubjectView>(true);
        for (int i = 0, n = list.Length; i < n; i++)
        {
            var view = list[i];
            view.Refresh();
        }
    }

    public void ButtonBack_Click()
    {
        Hide();
        UI.modePanel.Show();
        AudioManager.PlaySound("click");
    }
}
