/*
 * Runs the title screen. It creates the CSV manager when the csv bundle exists, starts BGM and
 * pulses the start image, and on entering shows the migration button only when no device ID is
 * stored. Starting either signs up, which returns through OnSignUpComplete, or signs in directly;
 * sign-in then opens the home panel and initializes purchasing. Migration sends the entered
 * credentials through a MigrationLogic component created in Init. Clearing the cache deletes
 * downloaded bundles, images, sounds and version CSVs, then restarts.
 */
using System;
using System.Diagnostics;
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;
using UnityEngine.UI;
using KoeTama.Cache;
using Game;
using Api;

public class UIStartUpPanel : UIBase
{
		#region OnGui show Debug Button
		[SerializeField]
		private Button StartBtn;
		[SerializeField]
		private Button MigrationBtn;
		[SerializeField]
		private Button ClearCacheBtn;
		[SerializeField]
		private Button DeleteUserIDBtn;
		[SerializeField]
		private Text   UserIdTxt;
		[SerializeField]
		private Text   VersionTxt;
		[SerializeField] 
		private Image StartButton;

		#endregion

		private MigrationLogic migrationlogic;
		private string MigrationDlgTitle = "MigrationDlg";
		private GameObject migrationDlg;

		private void Awake()
		{
				StartBtn.onClick.AddListener(OnBtnStartGame);
				MigrationBtn.onClick.AddListener(OnBtnMigration);
				ClearCacheBtn.onClick.AddListener(OnBtnClearCacheBtn);
		}

		private void Start()
		{
				if (CommonController.CheckIfAssetBundleExists ("csv")) {
						// Reading Ins is gated on the csv bundle being present, so a fresh install
						// does not touch CSVManager here.
						CSVManager temp = CSVManager.Ins;
				}
				if (SoundManager.Instance != null && SoundManager.Instance.bgmSource != null && !SoundManager.Instance.bgmSource.isPlaying) {
						SoundManager.Instance.PlayBGM (SoundBGM.BGM01.ToString ());
				}
				StartButtonAnimation ();
		}

		private void StartButtonAnimation()
		{
				// Fades alpha to 0.33333 over one second and back, looping endlessly (-1) in yoyo
				// mode.
				StartButton.DOFade (0.33333f,1f).SetLoops (-1, LoopType.Yoyo);
		}

		private void Init()
		{
				if (string.IsNullOrEmpty(SystemConstant.DeviceID)) {
						// The MigrationLogic component exists only while no device ID is stored.
						// That is also the only state that shows the migration button, so
						// Migration always finds it.
						migrationlogic = this.gameObject.GetOrAddComponent<MigrationLogic> ();
						MigrationBtn.gameObject.SetActive (true);
				} else {
						if (migrationlogic != null) {
								Destroy (migrationlogic);
						}	
						MigrationBtn.gameObject.SetActive (false);	
				}

				// SetDebugBtn is Conditional on DEVELOP, so calls to it are dropped when that
				// symbol is not defined, and the delete button keeps its scene state.
				SetDebugBtn ();
				VersionTxt.text = string.Format("Ver.{0}","1.0.0");
				// Without a P_CODE the label is left empty rather than showing a bare prefix.
				UserIdTxt.text = string.IsNullOrEmpty(SystemConstant.P_CODE) ? string.Empty : string.Format ("UserID：{0}",SystemConstant.P_CODE);
		}

		private void OnBtnClearCacheBtn()
		{
				SoundManager.Instance.PlaySE(SoundSE.SE01.ToString());
				ResourcesManager.Ins.CreateCommonDialog (Dialog.DialogButtonType.Dual, "ClearCache", "キャッシュクリア", "キャッシュをクリアしますか？", ClearCache);
		}

		[Conditional("DEVELOP")]
		private void SetDebugBtn()
		{
				DeleteUserIDBtn.gameObject.SetActive (true);	
				DeleteUserIDBtn.onClick.RemoveAllListeners ();
				DeleteUserIDBtn.onClick.AddListener (OnBtnDeleteUserID);
		}

		/// <summary>
		/// DeleteUserID is Conditional, and C# does not allow a delegate to a Conditional method,
		/// so the listener reaches it through this method.
		/// </summary>
		private void OnBtnDeleteUserID()
		{
				DeleteUserID();
		}

		[Conditional("DEVELOP")]
		private void DeleteUserID()
		{
				// Confirming clears the device ID and every PlayerPrefs key, tutorial page flags
				// included, then reloads the volume from local settings.
				ResourcesManager.Ins.CreateCommonDialog (Dialog.DialogButtonType.Dual, "DeleteUserID", "注意", "ユーザーIDを削除しますか？", () => {
						SystemConstant.ClearDeviceID ();
						PlayerPrefs.DeleteAll ();
						PlayerPrefs.Save ();
						SoundManager.Instance.SetVolumeFromLocal ();
				});
		}

		private void ClearCache()
		{
				SoundManager.Instance.PlaySE(SoundSE.SE01.ToString());
				// When the bundle folder is missing, nothing is deleted and no dialog appears.
				if (FileManager.DirectoryExists (PathConstant.CLIENT_ASSETBUNDLES_PATH)) {
						try {
								// Only top-level files are deleted from the bundle folder, while
								// the image and sound folders are removed whole.
								string[] files = FileManager.GetFiles (PathConstant.CLIENT_ASSETBUNDLES_PATH, "*", System.IO.SearchOption.TopDirectoryOnly);
								for (int i = 0; i < files.Length; i++) {
										FileManager.DeleteFile (files [i]);
								}

								if (FileManager.DirectoryExists (PathConstant.CLIENT_IMAGES_PATH)) {
										FileManager.DeleteFolder (PathConstant.CLIENT_IMAGES_PATH);
								}
								if (FileManager.DirectoryExists (PathConstant.CLIENT_SOUNDS_PATH)) {
										FileManager.DeleteFolder (PathConstant.CLIENT_SOUNDS_PATH);
								}

								FileManager.DeleteFile (PathConstant.CLIENT_CLIENT_VERSION_CSV);
								FileManager.DeleteFile (PathConstant.CLIENT_CLIENT_RESOURCE_VERSION_CSV);
								FileManager.DeleteFile (PathConstant.CLIENT_SERVER_VERSION_CSV);
								FileManager.DeleteFile (PathConstant.CLIENT_SERVER_RESOURCE_VERSION_CSV);
						} catch (Exception) {
								ResourcesManager.Ins.CreateCommonDialog (Dialog.DialogButtonType.Single, "CacheClearError", "キャッシュクリア", "キャッシュクリアに失敗しました。");
								return;
						}

						// The restart is the dialog's callback, so it runs from that dialog rather
						// than right away.
						ResourcesManager.Ins.CreateCommonDialog (Dialog.DialogButtonType.Single, "CacheClearComplete", "キャッシュクリア", "キャッシュクリア完了", () => {
								SingleMonoBehaviour<SceneLoader>.Ins.RestartSystem();
						});
				}

		}

		#region 引き継ぎ関連
		private void OnBtnMigration()
		{
				SoundManager.Instance.PlaySE(SoundSE.SE01.ToString());
				UIMigrationDlg dlg = UIManager.Instance.AddDialog<UIMigrationDlg>("Prefabs/StartUp/UIMigrationDlg");;
				dlg.Init (Migration);
				migrationDlg = dlg.gameObject;
		}

		private void Migration(string _userid, string _password)
		{
				migrationlogic.user_id = _userid;
				migrationlogic.pw = _password;
				migrationlogic.complete = MigrationSuccess;
				migrationlogic.error = MigrationError;
				migrationlogic.SendAPI ();
		}

		/// <summary>
		/// Init runs both before and after P_CODE is copied from the update info; the second pass
		/// shows the migrated user ID label.
		/// </summary>
		private void MigrationSuccess()
		{
				Init ();
				if (migrationDlg != null) {
						GameObject.Destroy (migrationDlg);
						migrationDlg = null;
				}
				SystemConstant.P_CODE = Model.GetInstance.UPDATE_INFO.player.p_code;
				Init ();
				ResourcesManager.Ins.CreateCommonDialog (Dialog.DialogButtonType.Single, MigrationDlgTitle, "引き継ぎ", "引き継ぎ完了しました。");
		}

		/// <summary>
		/// The error text is not shown, so every failure gets the same message.
		/// </summary>
		private void MigrationError(string _mess)
		{
				ResourcesManager.Ins.CreateCommonDialog (Dialog.DialogButtonType.Single, MigrationDlgTitle, "引き継ぎ", "引き継ぎ失敗しました。");
		}
		#endregion

		private void OnBtnStartGame()
		{
				SoundManager.Instance.PlaySE(SoundSE.SE01.ToString());
				CheckIfIsNewUser ();
		}

		private void CheckIfIsNewUser()
		{
				// An empty device ID goes to sign-up. SignupManager receives this object, and
				// OnSignUpComplete then signs in.
				if (string.IsNullOrEmpty (SystemConstant.DeviceID)) {
						Signup ();
				} else {
						Login ();

				}
		}

		private void Signup()
		{
				SignupManager.Instance.Init (this.gameObject);
		}

		public void OnSignUpComplete ()
		{
				Login ();
		}

		private void Login()
		{
				SigninLogic login = this.gameObject.GetOrAddComponent<SigninLogic> ();
				login.complete = EnterGame;
				login.SendAPI ();
		}

		private void EnterGame()
		{
				// P_CODE is set from the sign-in result before the panel closes, and purchasing is
				// initialized only after the home panel is shown.
				SystemConstant.P_CODE  = Model.GetInstance.UPDATE_INFO.player.p_code;
				Close ();
				ResourcesManager.Ins.SetCurrentCharacter (Model.GetInstance.UPDATE_INFO.player.current_m_character_id,"HOME");
				UIManager.Instance.ShowPanel (UIPanelType.UIHomePanel);
				TALRORA.AdjustTrackPoint.TodayFirstLogin(SystemConstant.DeviceID, TimeUtil.GetCurrentServerTimeStamp());	
				Purchaser.Ins.InitializeTALRORA();
		}

		protected override void OnInit (params object[] args)
		{
		}

		protected override void BindListener ()
		{
		}

		protected override void OnEnter (params object[] args)
		{
				Init ();
		}

		protected override void OnPause ()
		{
		}

		protected override void OnResume ()
		{
		}

		protected override void OnExit ()
		{
				DestroyThisPanel ();
		}
}
