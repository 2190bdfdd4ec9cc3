/*
 * Connects Unity to the Android activity for ads, payment and quitting. Awake keeps the object
 * across scene loads, stores the instance in sdk and looks up the UnityPlayer's current activity.
 * Every static call runs only on Android and logs any exception instead of throwing. If the
 * activity lookup failed, later calls therefore log a null reference. Off Android, every call
 * except Pay does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class SDK : MonoBehaviour
{
	public static bool yifenqian = false;
	public static SDK sdk;

	/// <summary>
	/// Defaults used off Android or when the Java calls fail. On success, TuiSongType and
	/// YingHeTuiSong replace them with values from the activity.
	/// </summary>
	public static int tuisong = 1;
	public static int[] tuisongkaiguan = new int[]{
		0,
		1,
		1,
		1,
		1,
	};

	public static int[] yingxiaokaiguan = new int[] {
		0,
		1,
		1,
		1,
		1,
		1,
	};

	private static GameObject messageObj;
	private static AndroidJavaClass unityClass;
	private static AndroidJavaObject currActivity;

	private static string[] tdEventName = new string[] {
		"101进版权",
		"102进首页",
		"103教学1",
		"104教学2",
		"105教学3",
		"106教学4",
		"107教学5",

		"201教学1推礼包",
		"202教学1领礼包",
		"203教学1买礼包",
		"204教学2推礼包",
		"205教学2领礼包",
		"206教学2买礼包",
		"207教学3推礼包",
		"208教学3领礼包",
		"209教学3买礼包",
		"210教学4推礼包",
		"211教学4领礼包",
		"212教学4买礼包",
		"213教学5推礼包",
		"214教学5领礼包",
		"215教学5买礼包",

		"301主界面推20元",
		"302主界面领20元",
		"303主界面买20元",
		"304点商城推20元",
		"305点商城领20元",
		"306点商城买20元",
		"307选关推20元",
		"308选关领20元",
		"309选关买20元",
		"310胜利推20元",
		"311胜利领20元",
		"312胜利买20元",
	};

	void Awake() {

		// Order matters: GetSdk must set currActivity before the three calls that use it.
		DontDestroyOnLoad(gameObject);
		sdk = this;
		GetSdk();
		TuiSongType();
		YingHeTuiSong ();
		YingXiaoTuiSong ();
	}



	/// <summary>
	/// Handles purchase id "1" by setting endlessState to 1, saving and notifying the mode panel.
	/// Any other id is ignored.
	/// </summary>
	public void BuySuccess(string id)
    {
        switch (id)
        {
            case "1":
                Game.userData.endlessState = 1;
                Game.SaveData();
                UI.modePanel.buySucces();
                break;
        }
    }

	public static void GetSdk() {
		if (Application.platform == RuntimePlatform.Android)
        {
			try {
				unityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
				currActivity = unityClass.GetStatic<AndroidJavaObject>("currentActivity");
			} catch (System.Exception e) {
				Debug.Log(e);
			}
		}
	}

	public static void TuiSongType() {
		if (Application.platform == RuntimePlatform.Android)
		{
			try
			{

                // CallStatic invokes a static Java method on the activity's class and returns its
                // int result.
                tuisong = currActivity.CallStatic<int>("TuiSongType");
			}
			catch (System.Exception e)
			{
				Debug.Log(e);
			}
		}
	}

	public static void YingHeTuiSong()
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			try
			{

				tuisongkaiguan = currActivity.CallStatic<int[]>("YingHeTuiSong");
			}
			catch (System.Exception e)
			{
				Debug.Log(e);
			}
		}
	}

	public static void YingXiaoTuiSong()
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			try
			{

                currActivity.CallStatic("shop");
			}
			catch (System.Exception e)
			{
				Debug.Log(e);
			}
		}
	}

	public static void Pay(int index, GameObject obj) {
		messageObj = obj;
        if (Application.platform == RuntimePlatform.Android)
        {
            try
            {

                // Unlike most calls here, this uses Call, which invokes an instance method on the
                // activity.
                currActivity.Call("StartPay", index);
            }
            catch (System.Exception e)
            {
           
                Debug.Log(e);
            }
        }
        else
        {
            // Off Android a purchase succeeds at once. For example, index 1 becomes id "1", which
            // BuySuccess handles through the sdk instance set in Awake.
            sdk.BuySuccess(""+index);
        }
    }

	public static void QuiteGame()
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			try
			{

				currActivity.CallStatic("QuiteGame");
			}
			catch (System.Exception e)
			{
				Debug.Log(e);
			}
		}
	}

	public static void PauseGame()
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			try
			{

				// Shows the same ad as GameADshow(2).
				currActivity.CallStatic("GameAD",2);
			}
			catch (System.Exception e)
			{
				Debug.Log(e);
			}
		}
	}

	public static void SplashAD() {
		if (Application.platform == RuntimePlatform.Android)
		{
			try
			{
				currActivity.Call("GameSplashAd");
			}
			catch (System.Exception e)
			{
				Debug.Log(e);
			}
		}
	}

	public static void GameADprestrain(int ADindex)
	{
		if(Application.platform == RuntimePlatform.Android)
		{
			try
			{
				// PanelManager passes ADindex values 1 and 2, matching the indices the end panels
				// pass to GameADshow.
				currActivity.CallStatic("GameADprestrain",ADindex);

			}
			catch (System.Exception e)
			{
				Debug.Log(e);
			}
		}
	}

	public static void GameADshow(int ADshowIndex)
	{
		if(Application.platform == RuntimePlatform.Android)
		{
			try
			{
				currActivity.CallStatic("GameAD",ADshowIndex);
			}
			catch (System.Exception e)
			{
				Debug.Log(e);
			}
		}
	}

	public static void GameBannerADprestrain()
	{
		if(Application.platform == RuntimePlatform.Android)
		{
			try
			{
				currActivity.CallStatic("GameBannerADprestrain");

			}
			catch (System.Exception e)
			{
				Debug.Log(e);
			}
		}
	}

	public static void GameBannerADshow()
	{
		if(Application.platform == RuntimePlatform.Android)
		{
			try
			{
				currActivity.CallStatic("GameBannerADshow");
			}
			catch (System.Exception e)
			{
				Debug.Log(e);
			}
		}
	}

	public static void CloseBannerAD()
	{
		if(Application.platform == RuntimePlatform.Android)
		{
			try
			{
				currActivity.CallStatic("CloseBannerAD");
			}
			catch (System.Exception e)
			{
				Debug.Log(e);
			}
		}
	}

}
