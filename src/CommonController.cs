/*
 * Static helpers that check UI and device state: showing a tutorial page until the player's
 * tutorial flag is set, saving when the info list was last read as a server timestamp, finding the
 * scene's "Canvas" once and caching it, and checking for asset bundle files, active popups and top
 * and bottom mask images. Nothing is kept between calls except the cached canvas.
 */
using UnityEngine;
using Api;


/// <summary>
/// CommonController : 共通処理をまとめた補助クラス
/// </summary>
public class CommonController
{

	/// <summary>
	/// Tutorial : チュートリアルを実行する。
	/// </summary>
	/// <param name="page">Page.</param>
	public static void Tutorial( TutorialPage page )
	{
		// A page is shown only while the server-side tutorial flag is 0.
		if ( Model.GetInstance.UPDATE_INFO.player.tutorial == 0 ) {
			
			TutorialController.Ins.ShowImage( page );
		}
		
	}

    //载入中的一览的读取后的时间记录
    const string infoAccessPrefKey = "LastAccessedInfoAt";
    public static void SetInfoAccessedTime()
    {
        // Stored as an int server timestamp; GetInfoLastAccessedTime returns 0 until this has been
        // called once.
        PlayerPrefs.SetInt(infoAccessPrefKey, TimeUtil.GetCurrentServerTimeStamp());
    }

    public static int GetInfoLastAccessedTime()
    {
        return PlayerPrefs.GetInt(infoAccessPrefKey);
    }

	private static Canvas _UICanvas =  null;

	public static Canvas UICanvas {
		get {
			
			// Unity's null check also fires after the cached canvas is destroyed, so a new scene's
			// canvas is found again.
			if (_UICanvas == null) {
				_UICanvas = GameObject.Find("Canvas").gameObject.GetComponent<Canvas>();
			}
			return _UICanvas;
		}
	}

    /// <summary>
    /// 获取AssetBundle中是否包含指定的资源
    /// </summary>
    /// <returns><c>true</c>, if if asset bundle exists was checked, <c>false</c> otherwise.</returns>
    /// <param name="assetBundleName">AssetBundle name.</param>
    public static bool CheckIfAssetBundleExists(string assetBundleName)
    {
        // Joins the strings with no separator added, so the path constant must supply the trailing
        // slash.
        return FileManager.Exists(PathConstant.CLIENT_ASSETBUNDLES_PATH +  assetBundleName);
    }

    //通过在画面上检查PopupBackKeyCheck的有无来判定Popup的存在有无
    public static bool PopupActiveInTheScene()
    {
        // Without includeInactive, only active PopupBackKeyCheck components are returned, so
        // hidden popups are not counted.
        PopupBackKeyCheck[] checkPopups = CommonController.UICanvas.transform.GetComponentsInChildren<PopupBackKeyCheck>();
        if (checkPopups != null && checkPopups.Length > 0)
        {
            return true;
        }
        return false;
    }

	public static void CheckForDevice(bool isSplash = false)
	{
	}

	private static int iPhoneXAspectRatio = 2;

	public static bool CheckForTopAndBottomDeviceMask()
	{
		bool isTopMask = false;
		bool isBottomMask = false;

		GameObject go = GameObject.Find("MaskSidesCanvas/SplashObj/mask_sides/img_top");
        if ( go != null && go.activeSelf == true) {
			isTopMask = true;
		}
		go = GameObject.Find("MaskSidesCanvas/SplashObj/mask_sides/img_bottom");
		if (go != null && go.activeSelf == true) {
			isBottomMask = true;
		}

        // True only when both the top and bottom mask images are active.
        if (isTopMask == true && isBottomMask == true)
        {
            return true;
        }
        return false;
	}
}
