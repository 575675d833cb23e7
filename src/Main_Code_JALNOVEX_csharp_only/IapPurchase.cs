/*
 * Runs an in-app gem purchase as a coroutine in three stages: make sure the store product list is
 * loaded, buy through the store plugin, then report the purchase to the game server. Each stage
 * hands callbacks to IapUtil or NetProtocol and polls a local result flag each frame until it
 * changes or a timeout passes. Static fields carry the current step, the last store purchase and
 * an error code between calls, so a retry relies on the purchase left by an earlier call. Before
 * the server request, the purchase is written to an encrypted JSON file keyed by transaction id. A
 * confirmed request removes it, and DelayServerPuchase later resends the records still waiting.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class IapPurchase
{
	/// <summary>
	/// Stage reached by the purchase flow. The numeric value is saved as "step" in each record, and
	/// DelayServerPuchase resends only records at SEND_SERVER_BEGIN (2).
	/// </summary>
	enum IAP_PURCHASE_STEP
	{
		SEND_APPLE_BEGIN = 0,
		SEND_APPLE_END,
		SEND_SERVER_BEGIN,
		SEND_SERVER_END
	}
	
	/// <summary>
	/// Shared across coroutine calls and copied into the record sent to the server.
	/// </summary>
	static IAP_PURCHASE_STEP currentPurchaseStep;
	/// <summary>
	/// Holds the last store purchase. A Purchase call with isRetry true skips the store and reads
	/// this field, so an earlier call in the same session must have set it.
	/// </summary>
	static GooglePurchase _googlePurchase;

	/// <summary>
	/// Outcome code of the latest InitIapUtil or Purchase run. 0 means success; other values are
	/// set at the stage where the flow stops.
	/// </summary>
	static int _genericErrorCode = 0;
	public static int GetLastErrorCode()
	{
		return _genericErrorCode;
	}

	public static bool CanPurchase()
	{
		return IapUtil.IsProductListValide();
	}

	/// <summary>
	/// Loads the product list once; if the list is already valid, the coroutine ends at once.
	/// Assigning the listeners replaces any earlier ones. It waits up to 15 real-time seconds, and
	/// only the failure callback sets 10103; any other ending leaves 0.
	/// </summary>
	public static IEnumerator InitIapUtil()
	{
		_genericErrorCode = 0;
		if (!IapUtil.IsProductListValide())
		{
			int result = 0;
			IapUtil.productListReceivedListener = delegate(List<GooglePurchase> purchases, List<GoogleSkuInfo> availableSkus) {
				Debug.Log("[purchases:]"+availableSkus);
				result = 1;
			};
			
			IapUtil.productListRequestFailedListener = delegate(string error) {
				result = -1;
			};
			IapUtil.Initialize();
			float timeout = Time.realtimeSinceStartup + 15;
			while (Time.realtimeSinceStartup < timeout && result == 0)
			{
				yield return null;
			}
			if(result== -1)
			{
				_genericErrorCode = 10103;
			}
			else
			{
				_genericErrorCode = 0;
			}
		}
	}

	/// <summary>
	/// Callers run this as a coroutine and read GetLastErrorCode afterward. The code starts at
	/// 10102 and stays there if the product list is invalid, in which case no mask opens and
	/// nothing else happens.
	/// </summary>
	public static IEnumerator Purchase(string gemId, bool isRetry = false)
	{
		Debug.LogError("[IAP]Purchase");
		_genericErrorCode = 10102;
		if (IapUtil.IsProductListValide())
		{
			Hashtable maskParam = new Hashtable();
			// Every path below closes this mask: store failure or store timeout, and the end of
			// the server stage whatever its result.
			MsgManager.Broadcast(MsgHelper.Action("Mask", "action_open"), maskParam);

			// When no promotion is active, "-1" is sent as pkgId; otherwise the promotion id is
			// sent as text.
			string modelId = "-1";
			if(IapPromoteModel.HasIapPromote())
			{
				IapPromoteDetail promoItem = IapPromoteModel.GetIapProme();
				modelId = promoItem.promoteId.ToString();
			}

			// Purchase with local api
			if (!isRetry)
			{
				// In the macOS editor no store call is made. An empty purchase object is used
				// instead, and the flow waits two seconds before moving on to the server stage.
				if (Application.platform == RuntimePlatform.OSXEditor)
				{
					currentPurchaseStep = IAP_PURCHASE_STEP.SEND_APPLE_END;
					Dictionary<string,object> itempurchase = new Dictionary<string, object>();
					_googlePurchase = new GooglePurchase(itempurchase);
					yield return new WaitForSeconds(2);
				}
				else
				{
					int appleResult = 0;
					currentPurchaseStep = IAP_PURCHASE_STEP.SEND_APPLE_BEGIN;
					IapUtil.purchaseFailListener = delegate(string error) {
						Debug.LogError("[IAP_TRACK]error:" + error);
						_genericErrorCode = 10104;
						appleResult = -1;
						// A failure message containing "User canceled" turns 10104 into 10110;
						// other failures keep 10104.
						if(error.Contains("User canceled"))
						{
							_genericErrorCode = 10110;
						}
						LogUtil.OperateLog("[IAP_TRACK]purchaseFailedCallBack:"+ error);
					};
					IapUtil.purchaseListener = delegate(GooglePurchase purchase) {
						Debug.LogError("[IAP_TRACK]consumeSuccessCallBack2");
						currentPurchaseStep = IAP_PURCHASE_STEP.SEND_APPLE_END;
						_googlePurchase = purchase;
						appleResult = 1;
						LogUtil.OperateLog("[IAP_TRACK]purchaseSuccessCallBack:"+purchase.productId);
					};
					IapUtil.Purchase(gemId);
					// Waits up to 600 real-time seconds for either callback. A timeout leaves
					// appleResult at 0, so it takes the same exit as a failure, with the error
					// code still 10102.
					float timeout = Time.realtimeSinceStartup + 600;
					while (Time.realtimeSinceStartup < timeout && appleResult == 0)
					{
						Debug.LogError("[IAP_TRACK]apple_result =" + appleResult);
						yield return null;
					}

					if (appleResult != 1) {
						Debug.LogError("[IAP_TRACK]apple_result =" + appleResult);
						Hashtable p = new Hashtable();
						MsgManager.Broadcast(MsgHelper.Action("Mask", "action_close"), p);
						yield break;
					}
				}
			}
			Debug.LogError("[IAP_TRACK]send to service");
			// send to service
			int serviceResult = 0;
			currentPurchaseStep = IAP_PURCHASE_STEP.SEND_SERVER_BEGIN;
			IapLocalBrief iapLocal = new IapLocalBrief();
			iapLocal.userId = UserData.GetUserId();
			iapLocal.pkgId = modelId;
			iapLocal.transactionId = _googlePurchase.purchaseToken;
			// The gem count comes from the product id, not from the store reply, and trackPurchase
			// later maps it to an event.
			iapLocal.gemNum = IapUtil.GetGemByProductId(_googlePurchase.productId);
			iapLocal.itemId = _googlePurchase.productId;
			iapLocal.receipt = _googlePurchase.purchaseToken;
			// 10105 stays as the outcome if the server fails or does not answer; only the success
			// callback resets it to 0.
			_genericErrorCode = 10105;
			iapLocal.errorCode = _genericErrorCode;
			iapLocal.step = (int)currentPurchaseStep;
			iapLocal.retry = isRetry;
			iapLocal.purchase_token = _googlePurchase.purchaseToken;
			iapLocal.package_name = _googlePurchase.packageName;
			
			

			// Writing the record before the request means a purchase whose server reply never
			// arrives stays on disk at SEND_SERVER_BEGIN, where DelayServerPuchase can resend it.
			RecordLocalData(iapLocal);
			MdNetParam param = ServerPurchase(iapLocal);
			// On success the record is removed from the file and the purchase is tracked. The step
			// change only touches the in-memory copy, since the record was already saved.
			param.callback = (NetParam para)=>{
				currentPurchaseStep = IAP_PURCHASE_STEP.SEND_SERVER_END;
				iapLocal.step = (int)currentPurchaseStep;
				DeleteLocalData(iapLocal);
				_genericErrorCode = 0;
				serviceResult = 1;
				trackPurchase(iapLocal.gemNum);
			};
			param.over_callback = (NetParam para)=>{
				serviceResult = -1;
			};
			NetProtocol.AsyncRequest(param);
			// The real-time clock is used, so the 120-second limit does not depend on
			// Time.timeScale.
			float timeout_server = Time.realtimeSinceStartup + 120;
			while (Time.realtimeSinceStartup < timeout_server && serviceResult == 0)
			{
				yield return null;
			}
			if(serviceResult == 0)
			{
				LogUtil.OperateLog("[IAP_TRACK]purchase svr timeout");
			}

			// The promotion request is sent whatever the server result was, and the coroutine does
			// not wait for it.
			param = IapPromoteModel.RequestIapPromote();
			NetProtocol.AsyncRequest(param);

			Hashtable p2 = new Hashtable();
			MsgManager.Broadcast(MsgHelper.Action("Mask", "action_close"), p2);

			yield break;
		}
	}

	/// <summary>
	/// Builds the resend request used by DelayServerPuchase. It carries the same fields as
	/// ServerPurchase but names a different operation.
	/// </summary>
	static MdNetParam PostPurchase(IapLocalBrief iap_local)
	{
		MdNetParam param = new MdNetParam(Const.s_purchase_url, "operate_gem_recharge", RequestFlag.DEFAULT, false, false);
		FillNetParam(ref param, iap_local);
		return param;
	}

	/// <summary>
	/// Resends saved purchases and then rewrites the file. A file that fails to decrypt or does not
	/// parse as an object is deleted. Each parsed record at SEND_SERVER_BEGIN is posted one at a
	/// time, with up to 15 seconds of waiting each. The rewritten file keeps only records whose
	/// request reports failure, so confirmed records and records at other steps are dropped. With
	/// no file, an empty object is written.
	/// </summary>
	public static IEnumerator DelayServerPuchase()
	{
		string filePath = GetLocalDataPath();
		JSONObject writeJson = new JSONObject(JSONObject.Type.OBJECT);

		if (System.IO.File.Exists(filePath))
		{
			JSONObject jsonData = null;
			try
			{
				string json = CFileUtil.LoadFile(filePath);
				json = DecryptUserInfo(json);
				jsonData = new JSONObject(json);
			}
			catch (Exception e)
			{
				if (e != null && e.StackTrace != null)
				{
					Debug.LogError(e.StackTrace);
				}
				else
				{
					Debug.LogError("Unknow Exception!");
				}
			}

			if (!JSONObject.IsObject(jsonData))
			{
				CFileUtil.DeleteFile(filePath);
				jsonData = new JSONObject(JSONObject.Type.OBJECT);
			}
			else
			{
				for (int i = 0, max = jsonData.keys.Count; i < max; ++i)
				{
					string key = (string)jsonData.keys[i];
					IapLocalBrief localData = new IapLocalBrief();

					if (ParseIapLocal(jsonData[key], ref localData))
					{
						if (localData.step == (int)IAP_PURCHASE_STEP.SEND_SERVER_BEGIN)
						{
							MdNetParam param = PostPurchase(localData);


							int serviceResult = 0;
							param.callback = (NetParam para)=>{
								serviceResult = 1;
							};
							param.over_callback = (NetParam para)=>{
								serviceResult = -1;
							};
							NetProtocol.AsyncRequest(param);
							float timeout_server = Time.realtimeSinceStartup + 15;
							while (Time.realtimeSinceStartup < timeout_server && serviceResult == 0)
							{
								yield return null;
							}
							if(serviceResult == -1)
							{
								// Kept under its transaction id, the same key RecordLocalData
								// uses.
								writeJson.SetField(localData.transactionId, jsonData[key]);
							}
						}
					}
				}
			}
		}
		
		string writeUserInfo = EncryptUserInfo(writeJson.ToString());
		CFileUtil.SaveFile(filePath, writeUserInfo);
		// The save is tried a second time only when the file is still missing after the first
		// attempt.
		if (!System.IO.File.Exists(filePath))
		{
			CFileUtil.SaveFile(filePath, writeUserInfo);
		}
	}

	static MdNetParam ServerPurchase(IapLocalBrief iap_local)
	{
		Debug.LogError("[IAP_TRACK]ServerPurchase");

		MdNetParam param = new MdNetParam(Const.s_purchase_url, "gem_recharge", RequestFlag.DEFAULT, false, false);
		FillNetParam(ref param, iap_local);
		Debug.LogError("[IAP_TRACK]]"+param.ToString());
		return param;
	}

	/// <summary>
	/// Sets a 60-second request timeout and adds the purchase fields; key2 is always 0.
	/// </summary>
	static void FillNetParam(ref MdNetParam param, IapLocalBrief iap_local)
	{
		param.time_out = 60;
		param.AddParam("key0", iap_local.gemNum);
		param.AddParam ("key1", iap_local.seqNo);
		param.AddParam ("key2", 0);
		param.AddParam ("key3", iap_local.transactionId);
		param.AddParam ("key4", iap_local.pkgId);
		param.AddParam ("user_id", iap_local.userId);
		// 测试环境标识，沙河环境填1, 正式环境为0, 请不要填其它值
		param.AddParam ("is_sand_box", 0);
		
		param.AddParam ("purchase_token", iap_local.purchase_token);
		param.AddParam ("package_name", iap_local.package_name);
		
		param.AddParam ("item_id", iap_local.itemId);
	}

	/// <summary>
	/// Every read and write of the local file goes through this pair, and GetRecentLocalIap also
	/// returns its result in encrypted form.
	/// </summary>
	static string EncryptUserInfo(string src)
	{
		return ExternalLib.EncryptString(src);
	}

	static string DecryptUserInfo(string src)
	{
		return ExternalLib.DecryptString(src);
	}

	/// <summary>
	/// Rewrites the file without the given transaction id, keeping at most the last 10 keys.
	/// Example: with 13 keys, start is 3, so keys 3 to 12 are read and the matching one is skipped,
	/// leaving 9 or 10 records. Any exception is logged, and nothing is saved after it.
	/// </summary>
	static void DeleteLocalData(IapLocalBrief iap_local)
	{
		try{
			string filePath = GetLocalDataPath();
			JSONObject writeJson = new JSONObject(JSONObject.Type.OBJECT);

			if (System.IO.File.Exists(filePath))
			{
				string fileReadData = string.Empty;
				fileReadData = CFileUtil.LoadFile(filePath);
				fileReadData = DecryptUserInfo(fileReadData);

				JSONObject jsonData = new JSONObject(fileReadData);
				if (!JSONObject.IsObject(jsonData))
				{
					CFileUtil.DeleteFile(filePath);
					jsonData = new JSONObject(JSONObject.Type.OBJECT);
				}
				else
				{
					int start = 0;
					// max local data = 10
					if (jsonData.keys.Count > 10)
						start = jsonData.keys.Count - 10;
					for (int i=start, max = jsonData.keys.Count; i < max; ++i)
					{
						string key = (string)jsonData.keys[i];
						if (iap_local.transactionId != key)
						{
							writeJson.SetField(key, jsonData[key]);
						}
					}
				}
			}
			string writeUserInfo = EncryptUserInfo(writeJson.ToString());
			CFileUtil.SaveFile(filePath, writeUserInfo);
			
			if (!System.IO.File.Exists(filePath))
			{
				CFileUtil.SaveFile(filePath, writeUserInfo);
			}
		}
		catch (Exception e) 
		{
			if (e != null && e.StackTrace != null)
			{
				Debug.LogError(e.StackTrace);
			}
			else
			{
				Debug.LogError("Unknow Exception!");
			}
		}
	}
	
	/// <summary>
	/// Adds or replaces the record under its transaction id, so a later record with the same id
	/// overwrites the earlier one. Content that does not parse as an object is discarded and a
	/// fresh object is started.
	/// </summary>
	static void RecordLocalData( IapLocalBrief iap_local)
	{
		try
		{
			string filePath = GetLocalDataPath();
			string fileReadData = string.Empty;
			if (System.IO.File.Exists(filePath))
			{
				fileReadData = CFileUtil.LoadFile(filePath);
				fileReadData = DecryptUserInfo(fileReadData);
			}
			
			JSONObject jsonData = new JSONObject(fileReadData);
			if (!JSONObject.IsObject(jsonData))
			{
				CFileUtil.DeleteFile(filePath);
				jsonData = new JSONObject(JSONObject.Type.OBJECT);
			}

			JSONObject json = GetJsonFromIapLocal(iap_local);
			jsonData.SetField(iap_local.transactionId, json);

			string writeUserInfo = EncryptUserInfo(jsonData.ToString());
			CFileUtil.SaveFile(filePath, writeUserInfo);
			
			if (!System.IO.File.Exists(filePath))
			{
				CFileUtil.SaveFile(filePath, writeUserInfo);
			}
		}
		catch (Exception e)
		{
			if (e != null && e.StackTrace != null)
			{
				Debug.LogError(e.StackTrace);
			}
			else
			{
				Debug.LogError("Unknow Exception!");
			}
		}
	}

	/// <summary>
	/// Returns the last key's record, encrypted again, or an empty string when there is no file, no
	/// record or an error.
	/// </summary>
	public static string GetRecentLocalIap()
	{
		string localData = string.Empty;
		try
		{
			string filePath = GetLocalDataPath();
			if (System.IO.File.Exists(filePath))
			{
				string fileReadData = string.Empty;
				
				fileReadData = CFileUtil.LoadFile(filePath);
				fileReadData = DecryptUserInfo(fileReadData);
				
				JSONObject jsonData = new JSONObject(fileReadData);
				if (JSONObject.IsObject(jsonData) && jsonData.keys.Count > 0)
				{
					JSONObject json = jsonData[jsonData.keys[jsonData.keys.Count-1]];
					localData = EncryptUserInfo(json.ToString());
				}
			}
		}
		catch (Exception e)
		{
			if (e != null && e.StackTrace != null)
			{
				Debug.LogError(e.StackTrace);
			}
			else
			{
				Debug.LogError("Unknow Exception!");
			}
		}

		return localData;
	}

	/// <summary>
	/// Serializes the fields that ParseIapLocal reads back. game_time is the time of recording, and
	/// it is read back into localTS.
	/// </summary>
	static JSONObject GetJsonFromIapLocal(IapLocalBrief localData)
	{
		JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
		json.SetField("game_time", new JSONObject(TimerManager.GameTime()));
		json.SetField("user_id", new JSONObject(localData.userId));
		json.SetField("seq_no", new JSONObject(localData.seqNo));
		json.SetField("gem_num", new JSONObject(localData.gemNum));

		json.SetField("product_id", JSONObject.StringJson(localData.itemId));
		json.SetField("transaction_id", JSONObject.StringJson(localData.transactionId));
		json.SetField("receipt", JSONObject.StringJson(localData.receipt));
		json.SetField("pkg_id", JSONObject.StringJson(localData.pkgId));
		json.SetField("error_code", new JSONObject(localData.errorCode));
		json.SetField("step", new JSONObject(localData.step));
		json.SetField("retry", new JSONObject(localData.retry));

		return json;
	}

	/// <summary>
	/// Returns false for an invalid object, or when any field access throws, leaving localData
	/// partly filled; the caller then skips that record.
	/// </summary>
	static bool ParseIapLocal(JSONObject json, ref IapLocalBrief localData)
	{
		if (JSONObject.IsValid(json))
		{
			try
			{
				localData.localTS = (long)json["game_time"].number;
				localData.userId = (int)json["user_id"].number;
				localData.seqNo = (long)json["seq_no"].number;
				localData.gemNum = (int)json["gem_num"].number;
				
				localData.itemId = json["product_id"].str;
				localData.transactionId = json["transaction_id"].str;
				localData.receipt = json["receipt"].str;
				localData.pkgId = json["pkg_id"].str;
				localData.errorCode = (int)json["error_code"].number;
				localData.step = (int)json["step"].number;
				localData.retry = json["retry"].boolean;
				return true;
			}
			catch(Exception)
			{
				Debuger.LogError("Parse Error!");
				return false;
			}
		}
		return false;
	}
	
	/// <summary>
	/// A single file in the persistent data folder holds every pending record.
	/// </summary>
	static string GetLocalDataPath()
	{
		return Util.GetPersistentDataPath() + "iap_info.txt";
	}
	
	/// <summary>
	/// Sends an AppsFlyer action and a Flurry event for known gem counts. For example, 2400 sends
	/// BUY_240_GEMS. Any other count sends nothing.
	/// </summary>
	public static void trackPurchase(int rechargeNum)
	{
		switch (rechargeNum)
		{
		case 100:
			AppsFlyer.TrackAction(MATEvent.BUY_10_GEMS );
			FlurryStat.TrackFacebookEvent(MATEvent.BUY_10_GEMS.ToString());
			break;
		case 500:
			AppsFlyer.TrackAction(MATEvent.BUY_50_GEMS );
			FlurryStat.TrackFacebookEvent(MATEvent.BUY_50_GEMS.ToString());
			break;
		case 1000:
			AppsFlyer.TrackAction(MATEvent.BUY_100_GEMS);
			FlurryStat.TrackFacebookEvent(MATEvent.BUY_100_GEMS.ToString());
			break;
		case 2400:
			AppsFlyer.TrackAction(MATEvent.BUY_240_GEMS );
			FlurryStat.TrackFacebookEvent(MATEvent.BUY_240_GEMS.ToString());
			break;
		case 3750:
			AppsFlyer.TrackAction(MATEvent.BUY_375_GEMS );
			FlurryStat.TrackFacebookEvent(MATEvent.BUY_375_GEMS.ToString());
			break;
		case 6650:
			AppsFlyer.TrackAction(MATEvent.BUY_665_GEMS );
			FlurryStat.TrackFacebookEvent(MATEvent.BUY_665_GEMS.ToString());
			break;
		case 16000:
			AppsFlyer.TrackAction(MATEvent.BUY_1600_GEMS );
			FlurryStat.TrackFacebookEvent(MATEvent.BUY_1600_GEMS.ToString());
			break;
		}
	}

	/// <summary>
	/// Per-purchase record sent to the server and stored in the local file. userId, seqNo and
	/// gemNum are written as numbers, and the ids as strings.
	/// </summary>
	struct IapLocalBrief 
	{
		public long localTS;
		
		public int userId;
		public long seqNo;
		public int gemNum;
		
		public string itemId;
		public string transactionId;
		public string receipt;
		public string pkgId;
		public bool retry;
		
		public int errorCode;
		public int step;

		public string purchase_token;
		public string package_name;
	}
}
