/*
 * Scene root that publishes the panels through static fields. Awake finds each panel among its
 * children, including inactive ones. It then shows only the home panel and hides the rest, except
 * endlessEndPanel, which keeps its scene state. On quit, the panel components are destroyed and
 * the statics are cleared. Escape or Home quits through the SDK only while the home panel is
 * active.
 */
using UnityEngine;

public class UI : MonoBehaviour
{
    public static HomePanel homePanel = null;
    public static ModePanel modePanel = null;
    public static LevelPanel levelPanel = null;
    public static SharePanel sharePanel = null;
    public static GamePanel gamePanel = null;
    public static GuidePanel guidePanel = null;
    public static LevelEndPanel levelEndPanel = null;
    public static EndlessEndPanel endlessEndPanel = null;
    public static MessagePanel messagePanel = null;

    private static bool isFirstAD = false;

    void Awake()
    {
        homePanel = GetComponentInChildren<HomePanel>(true);
        modePanel = GetComponentInChildren<ModePanel>(true);
        levelPanel = GetComponentInChildren<LevelPanel>(true);
        sharePanel = GetComponentInChildren<SharePanel>(true);
        gamePanel = GetComponentInChildren<GamePanel>(true);
        guidePanel = GetComponentInChildren<GuidePanel>(true);
        messagePanel = GetComponentInChildren<MessagePanel>(true);
        levelEndPanel = GetComponentInChildren<LevelEndPanel>(true);
        endlessEndPanel = GetComponentInChildren<EndlessEndPanel>(true);

        homePanel.Show();
        modePanel.Hide();
        levelPanel.Hide();
        sharePanel.Hide();
        gamePanel.Hide();
        guidePanel.Hide();
        messagePanel.Hide();
        levelEndPanel.Hide();
    }

    private void OnApplicationQuit()
    {
        Destroy(homePanel);
        Destroy(modePanel);
        Destroy(levelPanel);
        Destroy(sharePanel);
        Destroy(gamePanel);
        Destroy(guidePanel);
        Destroy(messagePanel);
        Destroy(levelEndPanel);
        Destroy(endlessEndPanel);

        // Static fields are not reset with the scene, so nulling them drops the references to the
        // destroyed components.
        homePanel = null;
        modePanel = null;
        levelPanel = null;
        sharePanel = null;
        gamePanel = null;
        guidePanel = null;
        messagePanel = null;
        levelEndPanel = null;
        endlessEndPanel = null;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (homePanel.gameObject.activeSelf)
            {
                SDK.QuiteGame();
            }
        }
        if (Input.GetKeyDown(KeyCode.Home))
        {
            if (homePanel.gameObject.activeSelf)
            {
                SDK.QuiteGame();
            }
        }
    }
}
