/*
 * Runs one JSON POST at a time against the game server and routes the result. SendAPI stores the
 * path, body, headers and flags, then starts the Send coroutine unless a send is already running.
 * Update counts a timer that Send resets and aborts the request once it passes timeOut. On HTTP
 * 200, Send overwrites the shared Model with the response and reports achievements. It then either
 * calls the complete callback or hands a nonzero system code to ApiStatusError, which shows
 * dialogs, restarts the app or redirects. Callbacks must be set before each send, and Send clears
 * them when it finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Events;
using Dialog;

namespace Api
{
    /// <summary>
    /// API通信を管理するクラス
    /// </summary>
	public class APIManager : SingleMonoBehaviour<APIManager> 
	{
        /// <summary>
        /// Set timeOut 
        /// タイムアウト時間設定用
        /// </summary>
        float timeOut = 10;

        /// <summary>
        /// The last request's path, body and headers are kept so ReSendAPI can repeat it unchanged.
        /// </summary>
        string apiPath;
        byte[] byteArray;
        Dictionary<string, string> headers;
        UnityWebRequest request;

        /// <summary>
        /// Backing fields for complete and error; Send sets both to null when it ends, so each
        /// assignment serves one request.
        /// </summary>
        UnityAction<string> comp;
        UnityAction<string> err;
        /// <summary>
        /// Seconds since the last Send started; Update compares it with timeOut.
        /// </summary>
        float time;
        /// <summary>
        /// True from request creation until the response arrives, and the timeout only fires while
        /// it is true.
        /// </summary>
        bool isLoading;
        /// <summary>
        /// Static, so it is shared by every APIManager instance and blocks a second Send while one
        /// is in flight.
        /// </summary>
        static bool isSending;
        bool displayLoading;
        /// <summary>
        /// Records that this manager showed the short loading overlay, so only the path that showed
        /// it hides it.
        /// </summary>
        bool loadingOn;
        /// <summary>
        /// When true, GeneralError sends the stored request again after its dialog is confirmed.
        /// </summary>
        bool needResend;

        private void Awake()
        {
            // Builds a fresh Model with empty info objects so later responses can be written into
            // this existing instance.
            Model.GetInstance = new Model();
            Model.GetInstance.SYSTEM_INFO = new SystemInformation();
            Model.GetInstance.API_INFO = new APIInformation();
            Model.GetInstance.UPDATE_INFO = new UpdateInformation();
        }

        // 正常に通信が完了した後に使ってください
        public UnityAction<string> complete
		{
			get { return comp;}
            // Ignores a new value while a callback is already stored, so the first assignment
            // after Send clears it wins.
            set
            {
                if (comp == null)
                {
                    comp = value;
                }
            }
		}

        // 通信自体がエラーになった後に使ってください
        public UnityAction<string> error
		{
			get { return err;}
            set
            {
                // Same first-assignment-wins rule as complete.
                if (err == null)
                {
                    err = value;
                }
            }
		}

        public void SendAPI(string apiPath, byte[] byteArray, Dictionary<string, string> headers, bool displayLoading, bool needResend)
        {
            this.apiPath = apiPath;
            this.byteArray = byteArray;
            this.headers = headers;
            this.displayLoading = displayLoading;
            this.needResend = needResend;

            // With no network reachable, only an error dialog is shown and nothing is sent, though
            // the fields above have already been stored.
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                ResourcesManager.Ins.CreateCommonDialog(DialogButtonType.Single, "ErrorDlg", "エラー", "インターネットに接続してください。", null, null, null, null);
            }
            else
            {
                // A call made while another request is in flight starts nothing.
                if (!isSending)
                {
                    StartCoroutine(Send());
                }
            }
        }

        void ReSendAPI()
        {
            // Reuses the apiPath, byteArray, headers and flags stored by the last SendAPI.
            if (!isSending)
            {
                StartCoroutine(Send());
            }
        }

        void Update()
        {
            time += Time.deltaTime;
            // With timeOut at 10, ten seconds of frames with isLoading still true tear the request
            // down. Stopping all coroutines ends Send, disposing releases the request, and
            // clearing both flags lets a later SendAPI start.
            if (time >= timeOut)
            {
                if (isLoading)
                {
                    StopAllCoroutines();
                    request.Dispose();
                    isLoading = false;
                    isSending = false;
                    // The aborted request's callbacks are dropped, so the next request can set its own.
                    comp = null;
                    err = null;
                    // Hides the overlay only if Send showed it.
                    if (loadingOn)
                    {
                        UIManager.Instance.HideLoadingShort();
                        loadingOn = false;
                    }
                    ResourcesManager.Ins.CreateCommonDialog(DialogButtonType.Single, "ErrorDlg", "エラー", "通信環境の良いところでお試しください。", null, null, null, null);
                }
            }
        }
		
        IEnumerator Send()
        {
            // ローディング処理
            if (displayLoading)
            {
                loadingOn = true;
                UIManager.Instance.ShowLoadingShort();
            }

            // 通信開始
            time = 0;
            // The timer was just reset, so each request gets the full timeOut window, and
            // isSending now blocks overlapping sends.
            isLoading = true;
            isSending = true;
            // The full URL is PathConstant.SERVER_PATH plus a relative path such as gacha/list,
            // and ApiStatusError can change SERVER_PATH for later requests.
            // The local copy keeps this coroutine on its own request when another Send starts during
            // the loading delay; the field lets Update abort the newest one.
            var request = this.request = new UnityWebRequest(PathConstant.SERVER_PATH + apiPath, "POST");
            var uploadHandler = new UploadHandlerRaw(byteArray);
            uploadHandler.contentType = "application/json";
            request.uploadHandler = uploadHandler;
            request.downloadHandler = new DownloadHandlerBuffer();

            // headers must not be null, because foreach over it would throw.
            foreach (var kv in headers)
            {
                request.SetRequestHeader(kv.Key, kv.Value);
            }

            // The coroutine waits here until the request finishes; isSending is released right
            // after, so a new send can begin even during the loading delay below.
            yield return request.Send();
            isSending = false;
            // 通信完了
            isLoading = false;

            // ローディング解除
            if (loadingOn)
            {
                yield return new WaitForSeconds(1f); // ローディング解除時にイキナリ画面差し替えると表示がバグるので遅延
                UIManager.Instance.HideLoadingShort();
                loadingOn = false;
            }

            // A transport error, meaning a non-empty request.error, shows the network dialog and
            // hands the error to the error callback once it is confirmed.
            if (request.isDone)
            {
                // エラーが存在しない場合
                if (string.IsNullOrEmpty(request.error))
                {
                    // 正常終了
                    if (request.responseCode.Equals(200))
                    {
                        // Parsing comes first so the achievement check below sees this response's
                        // data.
                        Parse(request.downloadHandler.text);
                        CheckAndTrackAchievement();
                        int status = SystemInformation.GetInstance.system_code;

                        // API内の独自エラー
                        if (status != 0)
                        {
                            ApiStatusError(status);
                        }
                        // システムコード0 = 成功ならデリゲートを呼ぶ
                        else
                        {
                            if (complete != null)
                            {
                                // The callback receives the raw response text, not the parsed
                                // model.
                                comp(request.downloadHandler.text);
                            }
                        }
                    }
                    // HTTPステータスエラー
                    else
                    {
                        // Any non-200 status, such as 500, shows a dialog with that number and
                        // restarts the app on confirm.
                        HttpStatusError((int)request.responseCode);
                    }
                }
                else
                {
                    var onError = err;
                    var message = request.error;
                    ResourcesManager.Ins.CreateCommonDialog(DialogButtonType.Single, "ErrorDlg", "エラー", Constants.GeneralConstants.INTERNET_TIME_OUT_ERROR, () =>
                    {
                        if (onError != null)
                        {
                            onError(message);
                        }
                    });
                }
            }
            // Clearing both lets the next caller set fresh callbacks through the
            // first-assignment-wins setters.
            comp = null;
            err = null;
            request.Dispose();
        }

        // 新規パースはJsonUtilityを使用
        void Parse(string content)
        {
            if (Model.GetInstance != null)
            {
                // FromJsonOverwrite writes only the fields present in the JSON into the existing
                // Model, so values from earlier responses stay wherever this response omits them.
                JsonUtility.FromJsonOverwrite(content, Model.GetInstance);
            }
            else
            {
                JsonUtility.FromJson<Model>(content);
            }
        }

        void CheckAndTrackAchievement()
        {
            // A missing or empty achievement list means nothing is reported.
            if (Model.GetInstance.API_INFO.player_achievement != null && Model.GetInstance.API_INFO.player_achievement.Count > 0)
            {
                foreach (var v in Model.GetInstance.API_INFO.player_achievement)
                {
                    // action_type 1 to 5 select tap, swipe, shake, gift and favourite-elapsed-time
                    // tracking, and any other value is skipped.
                    switch (v.action_type)
                    {
                        case 1:
                            TALRORA.AdjustTrackPoint.TapAchievement(v.value);
                            break;
                        case 2:
                            TALRORA.AdjustTrackPoint.SwipeAchievement(v.value);
                            break;
                        case 3:
                            TALRORA.AdjustTrackPoint.ShakeAchievement(v.value);
                            break;
                        case 4:
                            TALRORA.AdjustTrackPoint.GiftAchievement(v.value);
                            break;
                        case 5:
                            TALRORA.AdjustTrackPoint.FavElapsedTimeAchievement(v.value);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// ステータスエラー対応
        /// </summary>
        /// <param name="status"></param>
		public void ApiStatusError(int status)
		{
            // Runs for every nonzero code before the switch, so a resource_url in any error
            // response changes where later downloads come from.
            if (Model.GetInstance.SYSTEM_INFO.resource_url != null)
            {
                PathConstant.SERVER_DOWNLOAD_PATH = Model.GetInstance.SYSTEM_INFO.resource_url;
            }

			switch(status)
			{
			// 1001: the device ID and last-login cache are cleared only after the player confirms,
			// then the app restarts.
			case 1001:
                //別の端末からの引き継ぎ
                ResourcesManager.Ins.CreateCommonDialog(DialogButtonType.Single, "UserUndefinedDlg", "引き継ぎ", "引き継ぎ済みのアカウントです。\nタイトル画面に戻ります。", () => {
                    SystemConstant.ClearDeviceID();
                    TALRORA.AdjustTrackPoint.DeleteLastLoginCache();
                    SceneLoader.Ins.RestartSystem(false);
                });
                break;
			// 1002: the button opens the url from the response, and clearing OnBackKeyClick
			// removes this dialog's back-key handler.
			case 1002:
				//BAN
                var dialog = ResourcesManager.Ins.CreateCommonDialog(DialogButtonType.Single, "UserBanDlg", Model.GetInstance.API_INFO.server_title, Model.GetInstance.API_INFO.server_text, () => {
                    // 問い合わせURLへ飛ぶ
                    Utility.OutWebUrlLink(Model.GetInstance.API_INFO.url, string.Empty);
                }, null, RichText.FontSize("お問い合わせ", 35));
                dialog.OnBackKeyClick = null;
				break;
			// 2001: the maintenance dialog uses the no-button type, and if the csv asset bundle is
			// present a random character voice for condition 2 plays with it.
			case 2001:
                ResourcesManager.Ins.CreateCommonDialog(DialogButtonType.None, "MaintenanceDlg", APIInformation.GetInstance.server_title, APIInformation.GetInstance.server_text, () => {
                    SceneLoader.Ins.RestartSystem(false);
                });

                if(CommonController.CheckIfAssetBundleExists("csv"))
                {
                    var voice = CSVManager.Ins.GetRandomCharaVoiceByCondition(ConditionConstants.SYSTEM_MAINTENANCE);
                    if (voice != null)
                    {
                        SoundManager.Instance.PlayVoice(voice.id);
                    }
                }
				    				
				break;
			// 2003 on any request whose path does not contain systeminfo sends the player back to
			// the title instead of to the download flow.
			case 2003:
                //アセットがアップデートされてたら、ダウンロード管理シーンに飛ばす
                if(apiPath.IndexOf("systeminfo") != -1)
                {
                    Game.SplashScreen splash = UnityEngine.Object.FindObjectOfType<Game.SplashScreen>();
                    if (splash != null)
                    {
                        splash.SetDLStatus();
                    }
                    else
                    {
                        SceneLoader.Ins.LoadDownloadScene(false);
                    }
                }
                else
                {
                    ResourcesManager.Ins.CreateCommonDialog(DialogButtonType.Single, "ResourceDownloadDlg", "コンテンツ更新", "コンテンツの更新があるため\nタイトル画面に戻ります。",
                    () => { SceneLoader.Ins.RestartSystem(false); });
                }
				break;
			// 2006 always ends in a restart once the dialog is confirmed.
			case 2006:
                //ERR_MAINTE_UPDATEAPIの場合
                ResourcesManager.Ins.CreateCommonDialog(DialogButtonType.Single, "ApiTokenErrorDlg", "エラー", "通信中に予期しないエラーが発生しました。\nタイトル画面に戻ります", () => { SceneLoader.Ins.RestartSystem(false);});
                break;
			case 3000:
                //ERR_MAINTE_221_UPDATESYSTEM、ERR_MAINTE_213_PLAYERINFO
				ResourcesManager.Ins.CreateCommonDialog (DialogButtonType.Single, "RestartSystemDlg", APIInformation.GetInstance.server_title, APIInformation.GetInstance.server_text, () => { SceneLoader.Ins.RestartSystem (false); });
				break;
			// 3001 shows the server message and resets system_code to 0; unlike 3000 it does not
			// restart.
			case 3001:
                //ERR_MAINTE_213_PLAYERINFO
                ResourcesManager.Ins.CreateCommonDialog(DialogButtonType.Single, "ServerRestartDlg", APIInformation.GetInstance.server_title, APIInformation.GetInstance.server_text);
                SystemInformation.GetInstance.system_code = 0;
                break;
            // 2002: confirming opens the store page and then quits the app, and the back-key
            // handler is cleared so this dialog stays up.
            case 2002:
                //新バージョンがあるよ
                var updateDialog = ResourcesManager.Ins.CreateCommonDialog(DialogButtonType.Single, "AppUpdate", "バージョン更新", "新しいバージョンがあります。\nストアに遷移して更新してください。", () => {
                    // google Play Storeへ飛ぶ
                    Utility.OutWebUrlLink("market://details?id=jp.co.zalvoto.koekatsu", string.Empty);
                    Utility.ApplicationQuit();
                }, null, "ストアへ");
                updateDialog.OnBackKeyClick = null;
                break;
            // 2004 switches SERVER_PATH to review_url when one is given and restarts at once
            // without showing a dialog.
            case 2004:
                if (Model.GetInstance.API_INFO.review_url != null)
                {
                    PathConstant.SERVER_PATH = Model.GetInstance.API_INFO.review_url;
                }
                SceneLoader.Ins.RestartSystem(false);
                break;
            // Unlisted codes fall through to GeneralError, the only path that calls error or
            // resends.
            default:
                GeneralError(status);
                break;
			}
		}
		
		/// <summary>
		/// Passes true to RestartSystem, unlike the false used by the status-code cases.
		/// </summary>
		void HttpStatusError(int code)
		{
            ResourcesManager.Ins.CreateCommonDialog(DialogButtonType.Single, "GeneralResponceError", RichText.RedColor(string.Format("エラーコード:{0}", code.ToString())), "エラーコード:", () => {
                SceneLoader.Ins.RestartSystem(true);
            });
		}

        /// <summary>
        /// Example: code 4005 is shown in the dialog, and on confirm error receives "4005"; if
        /// needResend was set, the stored request is then sent again.
        /// </summary>
        void GeneralError(int code)
        {
            // Send clears the callbacks when it ends, before this dialog is confirmed, so they are kept here.
            var onComplete = comp;
            var onError = err;
            ResourcesManager.Ins.CreateCommonDialog(DialogButtonType.Single, "GeneralErrorDlg", "エラー", "エラーコード:" + code.ToString(),
                () =>
                {
                    if (onError != null)
                    {
                        onError(code.ToString());
                    }

                    if (needResend)
                    {
                        comp = onComplete;
                        err = onError;
                        ReSendAPI();
                    }
                });
        }
    }
}
