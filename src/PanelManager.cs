/*
 * Makes ad calls when a panel appears. Each time the GameObject is enabled, its name selects which
 * SDK banner or full-screen ad calls run. Objects whose names are not listed trigger nothing.
 */
using UnityEngine;
using UnityEngine.UI;
public class PanelManager : MonoBehaviour {

    private static bool isFirst;

    void OnEnable()
    {
        
        if (transform.name == "HomePanel")
        {
            SDK.GameBannerADshow();
            if (!isFirst)
            {
                isFirst = true;
            }
        }
        if (transform.name == "ModePanel")
        {
            SDK.GameBannerADshow();
        }
        // The level and guide panels close the banner and preload the next one instead of showing
        // it.
        if (transform.name == "LevelPanel")
        {
            SDK.CloseBannerAD();
            SDK.GameBannerADprestrain();
        }
        if (transform.name == "SharePanel")
        {
        }
        if (transform.name == "GamePanel")
        {
            SDK.GameBannerADshow();

            // Preloads ads 1 and 2, which the level end panel and the endless end panel show
            // below.
            SDK.GameADprestrain(1);
            SDK.GameADprestrain(2);
        }
        if (transform.name == "GuidePanel")
        {
            SDK.CloseBannerAD();
            SDK.GameBannerADprestrain();

        }

        if (transform.name == "LevelEndPanel")
        {
            SDK.GameADshow(1);
            SDK.GameBannerADshow();
		}

        if (transform.name == "EndlessEndPanel")
        {
            SDK.GameADshow(2);
            SDK.GameBannerADshow();
        }

    }

    private static int num = 1;
}
