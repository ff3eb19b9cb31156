/*
 * Shows each tutorial page's images once and reports when every page has been seen. ShowImage
 * skips pages marked in PlayerPrefs, builds the page's sprite list from the tutorial asset bundle
 * and opens a tutorial dialog. That dialog's completion callback marks the page and checks whether
 * every TutorialPage value is marked. When all are, a PlayerTutorialLogic on the current panel
 * sends the completion, and its handler disposes the controller, clearing the lazily created
 * singleton.
 */
using System;
using System.Collections.Generic;
using Api;
using GameDataEditor;
using TALRORA.Placeholder;
using UnityEngine;

public class TutorialController : IDisposable
{
		#region Singleton
		private static TutorialController instance = null;

		public static TutorialController Ins {
				get {
						if (instance == null) {
								instance = new TutorialController ();
						}
						return instance;
				}
		}

		private TutorialController()
		{}
		#endregion
		TutorialPage currentPage;
		private PlayerTutorialLogic logic;
		private List<Sprite> imagesList;
		private List<string> imagesNameList;

		public void ShowImage(TutorialPage page)
		{
				currentPage = page;
				// Checking here too retries the completion report on a later page request if it
				// could not be sent before, for instance when no panel was current.
				CheckIfTutorialCompleted ();
				if (CheckIfPageCompleted (currentPage.ToString ())) {
						return;
				}

				PrepareImages ();

				// A page with no case in the switch gets an empty list, so no dialog opens and
				// that page is never marked.
				if (imagesList.Count > 0) {
						TutorialScript script = UIManager.Instance.AddDialog<TutorialScript>("Prefabs/Tutorial/TutorialDIalog");;
						script.Init (imagesList, PageCompleteCallback);
				}
		}

		private void PrepareImages()
		{
				imagesNameList = new List<string> ();
				switch (currentPage) {
				case TutorialPage.Home:
						imagesNameList.Add ("0201_Tutorial_Dlg01");
						break;
				case TutorialPage.HomeConversation:
						imagesNameList.Add ("0201_Tutorial_Dlg02");
						break;
				case TutorialPage.Gift:
						imagesNameList.Add ("0201_Tutorial_Dlg03_1");
						imagesNameList.Add ("0201_Tutorial_Dlg03_2");
						break;
				case TutorialPage.VoiceCollage:
						imagesNameList.Add ("0201_Tutorial_Dlg04_1");
						imagesNameList.Add ("0201_Tutorial_Dlg04_2");
						imagesNameList.Add ("0201_Tutorial_Dlg04_3");
						imagesNameList.Add ("0201_Tutorial_Dlg04_4");
						break;
				case TutorialPage.PRVoiceOrder:
						imagesNameList.Add ("0201_Tutorial_Dlg05_1");
						imagesNameList.Add ("0201_Tutorial_Dlg05_2");
						imagesNameList.Add ("0201_Tutorial_Dlg05_3");
						imagesNameList.Add ("0201_Tutorial_Dlg05_4");
						break;
				case TutorialPage.Gacha:
						imagesNameList.Add ("0201_Tutorial_Dlg06_1");
						imagesNameList.Add ("0201_Tutorial_Dlg06_2");
						imagesNameList.Add ("0201_Tutorial_Dlg06_3");
						break;
				case TutorialPage.Exchange:
						imagesNameList.Add ("0201_Tutorial_Dlg07_1");
						imagesNameList.Add ("0201_Tutorial_Dlg07_2");
						break;
				default:
						break;
				}
				LoadImages (imagesNameList);
		}

		private void LoadImages(List<string> imagesNameList)
		{
				imagesList = new List<Sprite> ();
				foreach (string imageName in imagesNameList) {
						imagesList.Add(GetTutorialSprite(imageName));
			  }
		}

		private Sprite GetTutorialSprite(string spriteName)
		{
				return ResourcesManager.Ins.GetABSprite ("sprite_tutorial.assetbundle", spriteName);
		}

		private void PageCompleteCallback()
		{
				Save ();
				CheckIfTutorialCompleted ();
		}

		private void Save()
		{
				// The enum name is the key, e.g. TutorialPage.Gift stores 1 under "Gift".
				PlayerPrefs.SetInt (currentPage.ToString (), 1);
		}

		private bool CheckIfPageCompleted(string page)
		{
				// PlayerPrefs returns 0 for a missing key, so an unseen page counts as incomplete.
				if (PlayerPrefs.GetInt (page) == 1) {
						return true;
				}
				return false;
		}

		// チュートリアルを終えたか確認するンロジック
		private void CheckIfTutorialCompleted()
		{
				// Returns at the first unmarked value, so the report is sent only when every enum
				// value has been marked.
				foreach (TutorialPage value in System.Enum.GetValues(typeof(TutorialPage))) {
						if (!CheckIfPageCompleted (value.ToString ())) {
								return;		
						}
				}
				SaveCompleteStatus ();
		}

		// チュートリアルを終えた場合、DBに記録する
		private void SaveCompleteStatus()
		{
				GameObject panel = UIManager.Instance.CurrentPanelObject;
				if (panel != null) {
						logic = panel.GetOrAddComponent<PlayerTutorialLogic> ();
						logic.complete = Dispose;
						logic.SendAPI ();
				}
		}

		public void Dispose()
		{
				// With instance null, the next Ins access creates a new controller with empty
				// state.
				UnityEngine.Object.Destroy (logic);
				instance = null;
		}
}
