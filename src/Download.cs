/*
 * Drives the content-download scene. Awake removes any leftover "UI Root" object, frees unused
 * assets and keeps the screen awake. Start begins the download through GarraRel.DownloadingManager
 * with three callbacks and starts the voice and BGM. Progress updates the download UI's
 * percentage. An error shows a dialog whose button restarts the same download with the same
 * callbacks. Completion restores the sleep setting and loads the game scene.
 */
using UnityEngine;
using UnityEngine.Events;

public class Download : MonoBehaviour {

    public UIContentsDownload uiContentsDownload;
	[SerializeField] bool DebugDownLoad;
	[SerializeField] float DebugDownLoadTime = 200f;

	void Awake () 
	{
		var uiRoot = GameObject.Find("UI Root");
		Destroy(uiRoot);
		Resources.UnloadUnusedAssets();
        System.GC.Collect();
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        CommonController.CheckForDevice();
    }

	void Start () {
		GarraRel.DownloadingManager.Download(OnDownloadComplete,OnDownloading,OnDownloadError);

        if (CommonController.CheckIfAssetBundleExists("csv"))
        {
            var voiceData = CSVManager.Ins.GetRandomCharaVoiceByCondition(ConditionConstants.SYSTEM_CONTENT);
            if (voiceData != null)
                SoundManager.Instance.PlayVoice(voiceData.id);
        }

        SoundManager.Instance.PlayBGM(SoundBGM.BGM01.ToString());
    }

    void OnDownloadComplete()
    {
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
        SceneLoader.Ins.unityAction = () => { CommonController.CheckForDevice(); };
        SceneLoader.Ins.LoadGameScene();
    }
    void OnDownloading(float amount)
	{
        // amount is used as a 0–1 fraction, and adding 1 then capping at 100 makes 0 show 1% and
        // 0.995 show 100%; for example 0.5 gives floor(51) = 51.
        uiContentsDownload.Downloading.Percent = Mathf.Min(Mathf.FloorToInt(amount * 100 + 1), 100);
    }

	void OnDownloadError(string errorName,string errorMsg)
	{
		ResourcesManager.Ins.CreateCommonDialog(Dialog.DialogButtonType.Single, "DownloadErrorDlg", "エラー", Constants.GeneralConstants.INTERNET_TIME_OUT_ERROR, () => {
			GarraRel.DownloadingManager.Download(OnDownloadComplete,OnDownloading,OnDownloadError);
		});
	}
}
