/*
 * Declares the serializable models that hold server replies, and shares asset bundle downloads
 * among callers. Several models put each newly constructed instance into a static GetInstance, and
 * Model groups the API, update and system information that the request callbacks read. For
 * bundles, AssetBundleGetter first checks AssetBundlePool. On a miss it adds an
 * AssetBundleDownloaderManager, which records the waiting callbacks per bundle name in one static
 * dictionary. Only the first caller starts an AssetBundleDownloader, and every waiting caller is
 * answered together when it finishes.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Api
{
	[System.Serializable]
	public class APIInformation
	{
		public string device_id;
		public string server_text;
		public string server_title;
		public string url;
		public string review_url;
		public int receipt_status;
		public bool can_charge;
		public List<PlayerVoiceModel> player_voice_list;
		public List<PlayerPRVoice> player_pr_item_list;
		public List<PlayerGiftItemModel> player_gift_item_list;
		public List<ModelSpeakingModel> model_speaking;
		public List<PlayerAchievementModel> player_achievement;
		public List<AddCoinModel> add_coin;
		public List<AddGiftModel> add_gift;
		public List<AddVoiceModel> add_voice;
		public List<AddPrModel> add_pr;
		public int receive_count;

		public int pr_notice_status;

		/// <summary>
		/// Each construction overwrites the static GetInstance, so it points at the most recently
		/// built APIInformation, not at any particular reply.
		/// </summary>
		public APIInformation()
		{
			GetInstance = this;
		}

		public static APIInformation GetInstance
		{
			get;
			set;
		}
	}

	[System.Serializable]
	public class AddCoinModel
	{
		public int num;
	}

	[System.Serializable]
	public class AddGiftModel
	{
		public int m_gift_id;
		public int num;
	}

	[System.Serializable]
	public class AddPrModel
	{
		public int m_pr_id;
		public long end_date;
	}

	[System.Serializable]
	public class AddVoiceModel
	{
		public int m_voice_id;
	}

	[System.Serializable]
	public class GachaItemModel
	{
		public int id;
		public string title;
		public int gender_type;
		public int start_time;
		public int end_time;
		public int single_cost;
		public int multi_cost;
		public int r_per;
		public int sr_per;
		public int ssr_per;
		public int gacha_order;
		public List<int> voice_list;
	}

	[System.Serializable]
	public class InformationModel
	{
		public int id;
		public int info_type;
		public int format_type;
		public string title;
		public string description1;
		public string description2;
		public string url;
		public string url_txt;
		public int start_at;
		public string list_banner_image;
		public string banner_image;
		public string desc1_image;
		public string desc2_image;
	}
	[System.Serializable]
	public class Model
	{
		/// <summary>
		/// Each field is null until it is assigned. SystemInfoLogic and PresentBoxListLogic read
		/// SYSTEM_INFO and UPDATE_INFO through Model.GetInstance, so they throw if either is still
		/// null.
		/// </summary>
		public APIInformation API_INFO;
		public UpdateInformation UPDATE_INFO;
		public SystemInformation SYSTEM_INFO;

		/// <summary>
		/// Building a second Model replaces the shared GetInstance, which then no longer refers to
		/// the first.
		/// </summary>
		public Model()
		{
			GetInstance = this;
		}
		public static Model GetInstance
		{
			get;
			set;
		}
	}

	[System.Serializable]
	public class ModelSpeakingModel
	{
		public int m_voice_id;
		public int condition_target_type;
	}
	[System.Serializable]
	public class PROrder
	{
		public string p_id;
		public string serif;
		public string description;
		public int motion_id;
	}

	[System.Serializable]
	public class Player
	{
		public int id;
		public string name;
		public int platform;
		public string device_id;
		public int created_at;
		public bool debug_player;
		public string p_code;
		public int coin;
		public int free_coin;
		public bool has_pw;
		public int current_m_character_id;
		public int birthday;
		public int birthday_shop;
		public int tutorial;

		public Player()
		{
			GetInstance = this;
		}

		public static Player GetInstance
		{
			get;
			set;
		}
	}

	[System.Serializable]
	public class PlayerAchievementModel
	{
		public string display_text;
		public string display_next_text;
		public int action_type;
		public int value;

		/// <summary>
		/// GetInstance here holds a single achievement, the last one constructed, even though
		/// APIInformation carries a whole list of them.
		/// </summary>
		public PlayerAchievementModel()
		{
			GetInstance = this;
		}

		public static PlayerAchievementModel GetInstance
		{
			get;
			set;
		}
	}

	[System.Serializable]
	public class PlayerGiftItemModel
	{
		public int m_gift_id;
		public int num;
	}

	[System.Serializable]
	public class PlayerInfo
	{
		public int clips_num;

		public PlayerInfo()
		{
			GetInstance = this;
		}

		public static PlayerInfo GetInstance
		{
			get;
			set;
		}
	}

	[System.Serializable]
	public class PlayerPRVoice
	{
		public int id;
		public int m_pr_id;
		public int m_character_id;
		public int end_at;
		public bool is_used;
		public int order_at;
		public PlayerPRVoiceDetail detail;
		public static class Detail
		{
			public enum Status
			{
				Reject = (int)PrVoiceStatus.Remanded
			}
		}
	}

	[System.Serializable]
	public class PlayerPRVoiceDetail
	{
		public string voice_no;
		public string serif;
		public string description;
		public int status;
		public string result_desc;
		public string resource_code;
		public int motion_id;
		public int updated_at;
	}

	[System.Serializable]
	public class PlayerVoiceModel
	{
		public int m_voice_id;
		public int clips_num;
	}

	[System.Serializable]
	public class PresentBoxModel
	{
		public int id;
		public string title;
		public int reward_type;
		public int reward_id;
		public int num;
		/// <summary>
		/// end_at is a long, unlike get_at, so it can hold values beyond the int range.
		/// </summary>
		public long end_at;
		public int get_at;
	}


	[System.Serializable]
	public class SignupModel
	{
		public string device_id;
	}
	[System.Serializable]
	public class SystemInformation
	{
		public int system_code;
		public int current_time;
		public string api_token;
		public string resource_url;
		public int info_badge;
		public int blink;

		public SystemInformation()
		{
			GetInstance = this;
		}
		public static SystemInformation GetInstance
		{
			get;
			set;
		}

	}

	[System.Serializable]
	public class UpdateInformation 
	{
		public Player player;
		/// <summary>
		/// This is the list that PresentBoxListLogic counts; it stays null until it is filled.
		/// </summary>
		public List<PresentBoxModel> presentbox_list;
		public int presentbox_num;
		public List<PlayerVoiceModel> player_voice_list;
		public List<PlayerPRVoice> player_pr_voice_list;
		public List<GachaItemModel> gacha_list;
		public List<InformationModel> information_list;
		public List<VoicecollageListModel> voicecollage_list;
		public VoiceExchangeModel voice_exchange;
		public PlayerInfo player_info;
		public List<PlayerGiftItemModel> player_gift_item_list;

		public UpdateInformation()
		{
			GetInstance = this;
		}
		public static UpdateInformation GetInstance
		{
			get;
			set;
		}
	}

	[System.Serializable]
	public class VoiceExchangeModel
	{
		public int event_id;
		public int start_time;
		public int end_time;
		public string banner_resource_name;
		public string assetbundle_name;
		public ExchangeList[] exchange_list;
	}
	[System.Serializable]
	public class ExchangeList
	{
		/// <summary>
		/// The same key VoiceExchangeLogic posts when it requests an exchange.
		/// </summary>
		public int m_voice_exchange_id;
		public int m_voice_id;
		public int cost;
	}
	[System.Serializable]
	public class VoicecollageListModel
	{
		public int id;
		public string name;
		/// <summary>
		/// Stored as one string, matching the voices string that VoicecollageUpdateLogic posts.
		/// </summary>
		public string voices;
	}
}

namespace GarraRel
{
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.Events;
	internal class AssetBundleDownloaderManager : MonoBehaviour
	{
		/// <summary>
		/// Shared by every manager component: it maps a bundle name to the callbacks waiting for
		/// it, and an entry exists only while that download is running.
		/// </summary>
		private static Dictionary<string, List<UnityAction<LoadedAssetBundle>>> DownloadingDictionary { get; set; }

		static AssetBundleDownloaderManager()
		{
			DownloadingDictionary = new Dictionary<string, List<UnityAction<LoadedAssetBundle>>>();
		}

		/// <summary>
		/// Registers the caller's callback under the bundle name. It returns true when another
		/// caller has already started this download, so the callback just joins the waiting list.
		/// Otherwise it creates the list with this callback and returns false, which tells the
		/// caller to start the download. Null callbacks are stored too. Example: requests A, B and
		/// C for one bundle return false, true and true, which leaves three callbacks in the list.
		/// </summary>
		internal bool CheckIfAlreadyStartDownloading(string assetBundleName, UnityAction<LoadedAssetBundle> downloadCompleteCallback)
		{
			if (DownloadingDictionary.ContainsKey(assetBundleName))
			{
				List<UnityAction<LoadedAssetBundle>> pendingDownloadCompleteCallback;
				DownloadingDictionary.TryGetValue(assetBundleName, out pendingDownloadCompleteCallback);
				pendingDownloadCompleteCallback.Add(downloadCompleteCallback);
				return true;
			}
			
			DownloadingDictionary.Add(assetBundleName, new List<UnityAction<LoadedAssetBundle>> { downloadCompleteCallback });
			return false;
		}

		/// <summary>
		/// Adds a downloader component to this GameObject and starts it. On completion every
		/// waiting callback is notified first, and only then is the entry removed. A later request
		/// that misses the pool therefore registers again and starts a fresh download.
		/// </summary>
		internal void Load(string assetBundleName, string[] dependencies)
		{
			var downloader = gameObject.AddComponent<AssetBundleDownloader>();
			downloader.DownloadComplete = (loadedAssetBundleName, loadedAssetBundle) =>
			{
				SendEvent(loadedAssetBundleName, loadedAssetBundle);

				//on completely download remove ab from dic
				if (DownloadingDictionary.ContainsKey(loadedAssetBundleName))
				{
					DownloadingDictionary.Remove(loadedAssetBundleName);
				}
			};
			downloader.Load(assetBundleName, dependencies);
		}

		/// <summary>
		/// Sets ReferencedCount to the number of registered callbacks, null ones included, then
		/// invokes the non-null ones. Example: the list [cb1, null, cb3] gives ReferencedCount 3
		/// while only two callbacks run. Because a manager is added on every pool miss, the
		/// component then destroys itself.
		/// </summary>
		private void SendEvent(string assetBundleName, LoadedAssetBundle loadedAssetBundle)
		{
			List<UnityAction<LoadedAssetBundle>> pendingDownloadCompleteCallback;
			DownloadingDictionary.TryGetValue(assetBundleName, out pendingDownloadCompleteCallback);
			loadedAssetBundle.ReferencedCount = pendingDownloadCompleteCallback.Count;
			foreach (var callback in pendingDownloadCompleteCallback)
			{
				if (callback != null)
				{
					callback(loadedAssetBundle);
				}
			}
			Destroy(this);
		}
	}

	/// <summary>
	/// Entry point for obtaining a bundle: it serves pool hits at once, and otherwise joins or
	/// starts a shared download.
	/// </summary>
	internal class AssetBundleGetter : MonoBehaviour
	{
		internal AssetBundleDownloaderManager assetBundleDownloaderManager;

		internal void Get(string assetBundleName, UnityAction<LoadedAssetBundle> downloadCompleteCallback = null
			,string[] dependencies = null)
		{
			var loadedAssetBundle = AssetBundlePool.Get(assetBundleName);

			// On a pool hit, the new holder is counted by raising ReferencedCount, and the
			// callback, if any, runs synchronously before Get returns.
			if (loadedAssetBundle != null)
			{
				loadedAssetBundle.ReferencedCount++;

				if (downloadCompleteCallback != null)
				{
					downloadCompleteCallback(loadedAssetBundle);
				}
				return;
			}

			// Every miss adds a new manager component; one that only joins an existing download is
			// destroyed again, and this field keeps only the newest.
			assetBundleDownloaderManager = gameObject.AddComponent<AssetBundleDownloaderManager>();
			var alreadyDownloading = assetBundleDownloaderManager.CheckIfAlreadyStartDownloading(assetBundleName, 
			downloadCompleteCallback);

			// The manager that started this download will invoke the callback when it finishes.
			if (alreadyDownloading)
			{
				Destroy(assetBundleDownloaderManager);
				return;
			}

			// dependencies is passed through as given and may be null from the default.
			assetBundleDownloaderManager.Load(assetBundleName, dependencies);
		}
	}
}
