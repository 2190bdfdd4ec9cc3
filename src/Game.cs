/*
 * Holds the saved user data and runs level play and endless play. Awake loads the JSON from
 * PlayerPrefs; if nothing loads, it builds fresh data with the animal subject at maxLevel 1.
 * StartLevel and StartEndless reset the game panel and set up the scene's Draw. Each then attaches
 * an onDrawEnd callback that records the result, saves and opens the matching end panel. SaveData
 * writes userData back under the same key that LoadData reads.
 */
using System;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class Game : MonoBehaviour
{
	public static UserData userData;

	private void Awake()
	{
		LoadData();
	}

	private void OnApplicationQuit()
	{
		userData = null;
	}

	public static void LoadData()
	{
		try
		{
			// With no saved value this reads an empty string. If parsing throws, the catch logs it
			// and userData is left as it was. If parsing throws or returns nothing, the null check
			// below builds defaults.
			string data = PlayerPrefs.GetString("UserData", string.Empty);
			userData = JsonMapper.ToObject<UserData>(data);
		}
		catch
		{
			Debug.LogWarning("Load UserData Fail.");
		}
		if (userData == null)
		{
            // New data starts with the animal subject at maxLevel 1. It is saved at once, so the
            // next launch loads it.
            userData = new UserData();
            Subject ani = userData.subjects.Find(p => p.type == SubjectType.ANIMAL);
            ani.maxLevel = 1;
            SaveData();
        }
        UI.homePanel.Refresh ();
	}
	public static void TestData()
	{
		for (int i = 0; i < 4; i++)
		{
			Subject sub = userData.subjects[i];
			sub.maxLevel = 12;
		}
		SaveData();
	}

	public static void StartLevel()
	{
        userData.mode = PlayMode.LEVEL;
		UI.levelEndPanel.Hide();
		// Indexed by (int)userData.subType, so there must be an entry for every value that cast
		// can produce.
		string[] subTitles = { "动物专题", "打扮专题", "水果专题", "家具专题" };
		UI.gamePanel.Clear();
		UI.gamePanel.Show();
		UI.gamePanel.SetTitle(subTitles[(int)userData.subType]);
		UI.gamePanel.SetTitle2(string.Empty);
		Draw draw = FindObjectOfType<Draw>();
		if (draw == null) return;
		draw.Clear();
		draw.subType = userData.subType;
		draw.levId = userData.levId;
		draw.LoadData();
		draw.DrawShape();
		draw.DrawStart();
		draw.onDrawEnd = (star) =>
		{
			UpdateSubject(draw.subType, draw.levId, star);
			SaveData();
			UI.levelEndPanel.Show();
			UI.levelEndPanel.SetData(draw.spriteRender.sprite, star);
		};
	}

	public static void StartEndless()
	{
        userData.mode = PlayMode.ENDLESS;
		Draw draw = FindObjectOfType<Draw>();
		if (draw == null) return;
		// The onDrawEnd closure captures count. It persists across layers of one run and resets
		// only when StartEndless is called again.
		int count = 0;
		UI.modePanel.Hide();
		UI.endlessEndPanel.Hide();
		UI.gamePanel.Clear();
		UI.gamePanel.Show();
		UI.gamePanel.SetTitle("无尽模式");
		UI.gamePanel.SetTitle2(string.Format("第{0}层", count +1));
		draw.Clear();
		// Random.Range with ints excludes the upper bound, so subType falls in 0 to 3 and levId in
		// 1 to 12.
		draw.subType = (SubjectType)UnityEngine.Random.Range(0, 4);
		draw.levId = UnityEngine.Random.Range(1, 13);
		draw.LoadData();
		draw.DrawShape();
		draw.DrawStart();
		draw.onDrawEnd = (star) =>
		{
			// More than two stars starts a new random layer and reuses this callback; otherwise
			// the run ends. For example, three passes followed by a 2-star draw show a count of 3.
			if (star > 2)
			{
				count++;
				UI.gamePanel.Clear();
				UI.gamePanel.SetTitle2(string.Format("第{0}层", count + 1));
				draw.Clear();
				draw.subType = (SubjectType)UnityEngine.Random.Range(0, 4);
				draw.levId = UnityEngine.Random.Range(1, 13);
				draw.LoadData();
				draw.DrawShape();
				draw.DrawStart();
			}
			else
			{
				// Endless results do not call UpdateSubject, so only userData as it stands is
				// saved.
				SaveData();
				UI.endlessEndPanel.Show();
				UI.endlessEndPanel.SetCount(count);
			}
		};
	}

	public static void UpdateSubject(SubjectType subType, int levId, int star)
	{
		if (userData != null)
		{
			userData.UpdateSubject(subType, levId, star);
		}
	}

	public static void SaveData()
	{
		// Does nothing before any data exists.
		if (userData == null) return;
		string data = JsonMapper.ToJson(userData);
		PlayerPrefs.SetString("UserData", data);
		PlayerPrefs.Save();
	}
}
