/*
 * Result panel for endless mode. It shows how many layers were cleared. It can start a new run
 * through Game.StartEndless or return to the mode panel.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;
using UnityEngine.UI;

public class EndlessEndPanel : Panel
{
    public Text textCount;

	// Use this for initialization
	void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}

    /// <summary>
    /// Game calls this with the number of layers cleared before a run ended.
    /// </summary>
    public void SetCount(int n)
    {
        textCount.text = n.ToString();
    }

    public void ButtonRestart_Click()
    {
        Game.StartEndless();
    }

    public void ButtonBack_Click()
    {
        UI.gamePanel.Hide();
        UI.endlessEndPanel.Hide();
        UI.modePanel.Show();
    }

    public void ButtonShare_Click()
    {

    }
}
