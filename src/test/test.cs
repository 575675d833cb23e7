/*
 * Connects the game to in-app billing through GoogleIAB events, and also holds icon-name,
 * operation-log and on-disk mail helpers. IapUtil.Initialize hooks the billing events and starts
 * the library. A billing-supported event then triggers an inventory query, whose result fills
 * ProductList and lets Purchase go ahead. Each bought or still-owned product is consumed before
 * purchaseListener hears of it. MailStream keeps a master index file plus per-mail entry and body
 * files, mirrors the entries in jsonlist and idtoindex, and rewrites the files after every change.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

public class IapUtil : MonoBehaviour
{
	private static string PublicKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
	
	/// <summary>
	/// Empty until Initialize copies IosIds into it; every inventory query sends this array.
	/// </summary>
	public static string[] SKUS = {};
	
	/// <summary>
	/// Product ids follow a count-then-'g' pattern that GetGemByProductId and GetProductByGems rely
	/// on: the digits before the first 'g' times ten give the gem amount, so "240gems3" means 2400.
	/// </summary>
	private static string[] IosIds = new string[]{"10gems3", "50gems3", "100gems3", "240gems3", "375gems3", "665gems3", "1600gems3"};
	
	/// <summary>
	/// Null until an inventory result holds at least one SKU, and reset to null by Clear; the
	/// lookup methods read from it.
	/// </summary>
	public static List<GoogleSkuInfo> ProductList = null;
	
	public delegate void IapPurchaseCallBack(GooglePurchase purchase);
	/// <summary>
	/// Invoked from the consume-success handler, so callers hear about a purchase only after it has
	/// been consumed, not when purchaseSuccessful fires.
	/// </summary>
	public static IapPurchaseCallBack purchaseListener = null;
	
	public delegate void IapStringCallBack(string reason);
	/// <summary>
	/// Receives purchase failures, consume failures, and a fixed message when Purchase is called
	/// before any product list has arrived.
	/// </summary>
	public static IapStringCallBack purchaseFailListener = null;
	
	public delegate void IapReceivedEventCallBack(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus);
	public static IapReceivedEventCallBack productListReceivedListener = null;
	
	public static IapStringCallBack productListRequestFailedListener = null;
	
	/// <summary>
	/// Guards Initialize and Clear so handlers are added or removed at most once per pair of calls.
	/// </summary>
	private static bool _isDelegatesInit = false;
	
	/// <summary>
	/// Set only when an inventory result holds at least one SKU; Purchase refuses to buy until
	/// then.
	/// </summary>
	private static bool _isInitSuccess = false;
	
	/// <summary>
	/// Linear search by exact id; returns null when no list has arrived or nothing matches, and
	/// puts the store price into ProductShortDesc.
	/// </summary>
	public static ProductInfo GetProductById(string productId)
	{
		if (ProductList == null)
		{
			return null;
		}
		foreach (GoogleSkuInfo item in ProductList)
		{
			if (item.productId == productId)
			{
				return new ProductInfo
				{
					ProductShortDesc = item.price, 
					ProductId = item.productId
				};
			}
		}
		return null;
	}
	
	/// <summary>
	/// Reverses the id naming: gems is divided by ten and compared to the text before the first
	/// 'g'. For 2400, "240" matches "240gems3"; integer division means 2405 maps there too. Expects
	/// ProductList to be set.
	/// </summary>
	public static ProductInfo GetProductByGems(int gems)
	{
		string productStr = (gems / 10).ToString();
		foreach (GoogleSkuInfo item in ProductList)
		{
			if (item.productId.Split(new char[]{'g'})[0] == productStr)
			{
				return new ProductInfo
				{
					ProductShortDesc = item.price, 
					ProductId = item.productId
				};
			}
		}
		Debuger.LogError("Can't StoreKitProduct: " + gems);
		return null;
	}
	
	/// <summary>
	/// Ids without a 'g', or whose prefix is not a number, give 0; "1600gems3" gives 16000.
	/// </summary>
	public static int GetGemByProductId(string productId)
	{
		int gem = 0;
		if (productId.Contains("g"))
		{
			int.TryParse(productId.Split(new char[]{'g'})[0], out gem);
		}
		return gem * 10;
	}
	
	/// <summary>
	/// Only the four largest packs carry a bonus; any other amount returns 0. For 6650 the result
	/// is 1650.
	/// </summary>
	public static int GetBaseFreeByGems(int gems)
	{
		int base_free = 0;
		switch (gems)
		{
		case 2400:
			base_free = 400;
			break;
		case 3750:
			base_free = 750;
			break;
		case 6650:
			base_free = 1650;
			break;
		case 16000:
			base_free = 6000;
			break;
		default:
			break;
		}
		return base_free;
	}
	
	/// <summary>
	/// When no product list has been received, no purchase starts. If a fail listener exists,
	/// inventory is queried again (when billing is supported) so a later attempt can succeed, and
	/// the listener is told at once.
	/// </summary>
	public static void Purchase(string productId)
	{
		UnityEngine.Debug.LogError("[IAP_TRACK]Purchase");
		if (_isInitSuccess)
		{
			GoogleIAB.purchaseProduct(productId);
		}
		else
		{
			if (purchaseFailListener != null)
			{
				if (GoogleIAB.isBillingSupported())
				{
					GoogleIAB.queryInventory(SKUS);
				}
				purchaseFailListener("PURCHASE_CALL_Don't have Recieve event.");
			}
		}
	}
	
	public static bool IsProductListValide()
	{
		return ProductList != null && ProductList.Count != 0;
	}
	
	/// <summary>
	/// Must run before Purchase can work, since the inventory result that enables purchases arrives
	/// through the handlers hooked here; they are subscribed before GoogleIAB.init so events raised
	/// after init reach them.
	/// </summary>
	public static void Initialize()
	{
		if (!_isDelegatesInit)
		{
			_isDelegatesInit = true;
			Debuger.LogError("Iap Regist Event");
			GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
			GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
			GoogleIABManager.queryInventorySucceededEvent += productListReceivedEvent;
			GoogleIABManager.queryInventoryFailedEvent += productListRequestFailed;
			GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += productPurchaseAwaitingConfirmationEvent;
			GoogleIABManager.purchaseSucceededEvent += purchaseSuccessful;
			GoogleIABManager.purchaseFailedEvent += purchaseFailed;
			GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
			GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
			// Has to be set before init, because billingSupportedEvent queries inventory with
			// SKUS.
			SKUS = IosIds;
			InitIapDelegate();
		}
	}
	
	public static void InitIapDelegate()
	{
		GoogleIAB.init(PublicKey);
	}
	
	/// <summary>
	/// Builds a fixed seven-entry list whose ids lack the trailing digit used in IosIds; the gem
	/// parsing still works on them since only the text before 'g' is read.
	/// </summary>
	private static void SetFakeProductList()
	{
		UnityEngine.Debug.LogError("--------------- init product_list.");
		ProductList = new List<GoogleSkuInfo>();
		GoogleSkuInfo sku = new GoogleSkuInfo("10gems", "US$0.99");
		ProductList.Add(sku);
		sku = new GoogleSkuInfo("50gems", "US$4.99");
		ProductList.Add(sku);
		sku = new GoogleSkuInfo("100gems", "US$9.99");
		ProductList.Add(sku);
		sku = new GoogleSkuInfo("240gems", "US$19.99");
		ProductList.Add(sku);
		sku = new GoogleSkuInfo("375gems", "US$29.99");
		ProductList.Add(sku);
		sku = new GoogleSkuInfo("665gems", "US$49.99");
		ProductList.Add(sku);
		sku = new GoogleSkuInfo("1600gems", "US$99.99");
		ProductList.Add(sku);
	}
	
	/// <summary>
	/// Undoes Initialize and drops the product list; without a prior Initialize it does nothing.
	/// </summary>
	public static void Clear()
	{
		if (_isDelegatesInit)
		{
			_isDelegatesInit = false;
			Debuger.LogError("Iap UnRegist Event");
			GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
			GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
			GoogleIABManager.queryInventorySucceededEvent -= productListReceivedEvent;
			GoogleIABManager.queryInventoryFailedEvent -= productListRequestFailed;
			GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= productPurchaseAwaitingConfirmationEvent;
			GoogleIABManager.purchaseSucceededEvent -= purchaseSuccessful;
			GoogleIABManager.purchaseFailedEvent -= purchaseFailed;
			GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
			GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
			ProductList = null;
		}
	}
	
	/// <summary>
	/// Records support with GoogleIAB and asks for inventory only when no product list is held yet,
	/// so a repeat event does not re-query.
	/// </summary>
	private static void billingSupportedEvent()
	{
		GoogleIAB.setBillingSupported(true);
		if (ProductList == null || ProductList.Count == 0)
		{
			UnityEngine.Debug.Log("queryInventory list:" + SKUS.Length);
			GoogleIAB.queryInventory(SKUS);
		}
	}
	
	private static void billingNotSupportedEvent(string error)
	{
		GoogleIAB.setBillingSupported(false);
		UnityEngine.Debug.Log("billingNotSupportedEvent: " + error);
	}
	
	/// <summary>
	/// An empty SKU result leaves the previous list and the init flag untouched. Every purchase
	/// still owned is consumed here, and each consume success later reaches purchaseListener just
	/// like a fresh purchase.
	/// </summary>
	private static void productListReceivedEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
	{
		UnityEngine.Debug.Log("productListReceivedEvent. total products received: " + skus.Count);
		if (skus.Count > 0)
		{
			foreach (GoogleSkuInfo item in skus)
			{
				UnityEngine.Debug.Log(item.ToString() + "\n");
			}
			_isInitSuccess = true;
			ProductList = skus;
		}
		if (purchases.Count > 0)
		{
			foreach (GooglePurchase item in purchases)
			{
				GoogleIAB.consumeProduct(item.productId);
			}
		}
		if (productListReceivedListener != null)
		{
			productListReceivedListener(purchases, skus);
		}
	}
	
	/// <summary>
	/// Retries the query straight away whenever billing is marked supported, so each failure leads
	/// to another request, then informs the listener.
	/// </summary>
	private static void productListRequestFailed(string error)
	{
		UnityEngine.Debug.Log("productListRequestFailed. : " + error);
		if (GoogleIAB.isBillingSupported())
		{
			GoogleIAB.queryInventory(SKUS);
		}
		if (productListRequestFailedListener != null)
		{
			productListRequestFailedListener(error);
		}
	}
	
	private static void productPurchaseAwaitingConfirmationEvent(string purchaseData, string signature)
	{
		UnityEngine.Debug.Log("purchaseCompleteAwaitingVerificationEvent. purchaseData: " + purchaseData + ", signature: " + signature);
	}
	
	/// <summary>
	/// Consumption starts right after success; the game-side callback waits for
	/// consumePurchaseSucceededEvent.
	/// </summary>
	private static void purchaseSuccessful(GooglePurchase purchase)
	{
		UnityEngine.Debug.LogError("[IAP_TRACK]PURCHASE_SUCC_" + purchase.ToString());
		GoogleIAB.consumeProduct(purchase.productId);
	}
	
	private static void purchaseFailed(string error, int response)
	{
		UnityEngine.Debug.Log("PURCHASE_FAILED_" + error + "_response_" + response);
		if (purchaseFailListener != null)
		{
			purchaseFailListener(error);
		}
	}
	
	private static void consumePurchaseSucceededEvent(GooglePurchase purchase)
	{
		UnityEngine.Debug.LogError("[IAP_TRACK]consumePurchaseSucceededEvent");
		if (purchaseListener != null)
		{
			purchaseListener(purchase);
		}
		UnityEngine.Debug.Log("consumePurchaseSucceededEvent: " + purchase.ToString());
	}
	
	/// <summary>
	/// Routed to the same listener as purchase failures, so callers cannot tell the two apart by
	/// listener.
	/// </summary>
	private static void consumePurchaseFailedEvent(string error)
	{
		UnityEngine.Debug.LogError("[IAP_TRACK]consumePurchaseFailedEvent" + error);
		if (purchaseFailListener != null)
		{
			purchaseFailListener(error);
		}
		UnityEngine.Debug.Log("consumePurchaseFailedEvent: " + error);
	}
}
public class IconUtil
{
	public static void LoadIcon(Transform go, string icon_name)
	{
		if (icon_name == null)
		{
			icon_name = string.Empty;
		}
		// ResourceManager gets both the requested name and a type-based default; if it reports
		// failure, the fixed "1000-1" icon is loaded with no default.
		if (!ResourceManager.LoadIcon(go, icon_name, GetDefaultName(icon_name)))
		{
			ResourceManager.LoadIcon(go, "1000-1", string.Empty);
		}
	}
	
	/// <summary>
	/// Names with a '-' are split and the first part read as a type number; for the listed types
	/// the name becomes DataUtil.GetIconName(type, 0), so "30-7" maps by type 30 alone. A prefix
	/// that does not parse leaves type at 0, which no case lists, so the name comes back unchanged,
	/// as it does for names without '-' or unlisted types.
	/// </summary>
	private static string GetDefaultName(string icon_name)
	{
		if (icon_name.Contains("-"))
		{
			string[] srt_list = icon_name.Split(new char[]{'-'});
			int type = -1;
			int.TryParse(srt_list[0], out type);
			if (type == -1)
			{
				return icon_name;
			}
			switch (type)
			{
			case 30:
			case 31:
			case 32:
			case 33:
			case 34:
			case 35:
			case 36:
			case 37:
			case 38:
			case 39:
			case 46:
			case 47:
			case 4:
			case 5:
			case 6:
			case 7:
			case 8:
			case 9:
			case 10:
			case 17:
			case 18:
			case 101:
			case 103:
			case 104:
			case 105:
			case 200:
			case 201:
			case 60:
			case 83:
			case 87:
			{
				return DataUtil.GetIconName(type, 0);
			}
			}
		}
		return icon_name;
	}

}
public class LogUtil
{
	/// <summary>
	/// Sends the text as parameter key0 of an "operate_log" request with a time_out of 15; nothing
	/// here waits for the reply.
	/// </summary>
	public static void OperateLog(string str)
	{
		MdNetParam param = new MdNetParam(Const.s_common_request_url, "operate_log", 12, false, false);
		param.time_out = 15;
		param.AddParam("key0", str);
		NetProtocol.AsyncRequest(param);
	}
}
/// <summary>
/// Stores one kind of mail per user and server under DataPath as three file types:
/// {kind}_index.json with num, unread_num and read_max_id; {kind}_index_{id}.json with each mail's
/// id, has_read and extra fields; and {kind}_{id}.json with the body. jsonlist holds the entries in
/// memory and idtoindex maps each id to its position, so every removal from jsonlist must keep the
/// map in step.
/// </summary>
public class MailStream
{
	private int mailKind;
	
	public JSONObject indexJson = null;
	
	public List<JSONObject> jsonlist = null;
	
	public Hashtable idtoindex = null;
	
	private string datapath;
	
	/// <summary>
	/// Builds the path from user id, server id and kind, then loads everything at once, so the user
	/// and server must already be known.
	/// </summary>
	public MailStream(int kind)
	{
		string persistentDataPath = Util.GetPersistentDataPath();
		persistentDataPath = persistentDataPath + "UserData/";
		if (!Directory.Exists(persistentDataPath))
		{
			Directory.CreateDirectory(persistentDataPath);
		}
		this.idtoindex = new Hashtable();
		this.mailKind = kind;
		this.datapath = string.Concat(new object[]
		{
			persistentDataPath,
			UserData.GetUserId(),
			"/",
			UserData.GetServerId(),
			"/",
			this.mailKind,
			"/"
		});
		this.LoadIndex();
	}
	
	/// <summary>
	/// Rebuilds the id-to-position map from jsonlist; a duplicated id keeps the later position.
	/// </summary>
	public void ReloadIdToIndex()
	{
		this.idtoindex.Clear();
		for (int i = 0; i < this.jsonlist.Count; i++)
		{
			JSONObject jSONObject = this.jsonlist[i];
			long index = jSONObject["id"].longNumber;
			if (this.idtoindex.ContainsKey(index))
			{
				this.idtoindex.Remove(index);
			}
			this.idtoindex.Add(index, i);
		}
	}
	
	/// <summary>
	/// Validates or recreates the master index, reads all per-mail entries, sorts them and maps ids
	/// to positions; the return value is always 0.
	/// </summary>
	private int LoadIndex()
	{
		this.InitDir();
		this.CheckMailFileSystem(false);
		this.idtoindex.Clear();
		string text = CFileUtil.LoadFile(this.IndexFileName());
		this.indexJson = new JSONObject(text);
		this.jsonlist = new List<JSONObject>();
		this.ReadIndexJsonMailList();
		// After loading, position 0 holds the smallest id, which is the first one Write evicts
		// when the store is full.
		this.jsonlist.Sort(new Comparison<JSONObject>(MailStream.SortById));
		this.ReloadIdToIndex();
		return 0;
	}
	
	public static int SortById(JSONObject a, JSONObject b)
	{
		long i = a["id"].longNumber;
		long i2 = b["id"].longNumber;
		return i.CompareTo(i2);
	}
	
	/// <summary>
	/// A readable index with all three counters is kept. An empty one, or one missing a counter, is
	/// deleted and recreated with zeros, leaving the mail files in place. With no index file, or
	/// when forced, the whole folder is wiped and started fresh.
	/// </summary>
	private void CheckMailFileSystem(bool force_rebuild = false)
	{
		FileInfo fileInfo = new FileInfo(this.IndexFileName());
		if (fileInfo.Exists && !force_rebuild)
		{
			bool flag = false;
			string text = CFileUtil.LoadFile(this.IndexFileName());
			if (text == null || text.Trim() == string.Empty)
			{
				flag = true;
			}
			else
			{
				JSONObject jSONObject = new JSONObject(text);
				if (jSONObject["num"] == null || jSONObject["unread_num"] == null || jSONObject["read_max_id"] == null)
				{
					flag = true;
				}
			}
			if (flag)
			{
				File.Delete(this.IndexFileName());
				this.CreateIndex(0);
			}
		}
		else
		{
			DirectoryInfo directoryInfo = new DirectoryInfo(this.DataPath());
			if (directoryInfo.Exists)
			{
				directoryInfo.Delete(true);
			}
			this.InitDir();
			this.CreateIndex(0);
		}
	}
	
	/// <summary>
	/// Removes a broken per-mail entry together with its body; either file may be absent.
	/// </summary>
	private void DeleteFileWhileIndexError(string indexFile, string mailFile)
	{
		FileInfo fileInfo = new FileInfo(indexFile);
		FileInfo fileInfo2 = new FileInfo(mailFile);
		if (fileInfo.Exists)
		{
			File.Delete(indexFile);
		}
		if (fileInfo2.Exists)
		{
			File.Delete(mailFile);
		}
	}
	
	/// <summary>
	/// The prefix test matches only per-mail entry files, since the master index name has '.' where
	/// they have '_'. Entries that are blank or lack id or has_read are deleted along with their
	/// body. Counts are then recomputed from the files, read_max_id is raised to at least the
	/// largest file id, and the master index is saved.
	/// </summary>
	public void ReadIndexJsonMailList()
	{
		DirectoryInfo directoryInfo = new DirectoryInfo(this.DataPath());
		FileInfo[] files = directoryInfo.GetFiles();
		int num = 0;
		int num2 = 0;
		int num3 = 0;
		for (int i = 0; i < files.Length; i++)
		{
			if (files[i].FullName.StartsWith(this.DataPath() + this.mailKind + "_index_"))
			{
				string text = CFileUtil.LoadFile(files[i].FullName);
				string name = files[i].Name;
				// The id comes from the file name, not the JSON, and is parsed as int.
				int num4 = int.Parse(name.Replace(this.mailKind + "_index_", string.Empty).Replace(".json", string.Empty));
				string indexsubfile = this.IndexSubFileName((long)num4);
				string mailfile = this.MailFileName((long)num4);
				if (text == null || text.Trim() == string.Empty)
				{
					this.DeleteFileWhileIndexError(indexsubfile, mailfile);
				}
				else
				{
					JSONObject jSONObject = new JSONObject(text);
					if (jSONObject["id"] == null || jSONObject["has_read"] == null)
					{
						this.DeleteFileWhileIndexError(indexsubfile, mailfile);
					}
					else
					{
						bool b = jSONObject["has_read"].boolean;
						if (!b)
						{
							num2++;
						}
						num++;
						if (num3 <= num4)
						{
							num3 = num4;
						}
						this.jsonlist.Add(jSONObject);
					}
				}
			}
		}
		if (this.GetNum() != num || this.GetUnreadNum() != num2)
		{
			this.indexJson.SetField("num", new JSONObject(num));
			this.indexJson.SetField("unread_num", new JSONObject(num2));
		}
		if (this.indexJson["read_max_id"] == null || this.indexJson["read_max_id"].type == JSONObject.Type.NULL)
		{
			this.indexJson.AddField("read_max_id", new JSONObject(num3));
		}
		else
		{
			// Keeps the higher of the stored value and the largest file id: stored 40 with files
			// up to 35 stays 40.
			int num5 = (int)this.indexJson["read_max_id"].number;
			if (num5 <= num3)
			{
				num5 = num3;
			}
			this.indexJson.SetField("read_max_id", new JSONObject(num5));
		}
		CFileUtil.SaveFile(this.IndexFileName(), this.indexJson.ToString());
	}
	
	public int GetNum()
	{
		return (int)this.indexJson["num"].number;
	}
	
	public int GetUnreadNum()
	{
		return (int)this.indexJson["unread_num"].number;
	}
	
	/// <summary>
	/// Unknown ids report false.
	/// </summary>
	public bool HasRead(long id)
	{
		bool result = false;
		if (this.idtoindex.ContainsKey(id))
		{
			int index = (int)this.idtoindex[id];
			JSONObject jSONObject = this.jsonlist[index];
			result = jSONObject["has_read"].boolean;
		}
		return result;
	}
	
	/// <summary>
	/// Only an unread mail changes: its flag is set, unread_num drops by one, and both the master
	/// index and that mail's entry file are saved.
	/// </summary>
	public int MarkAsRead(long id)
	{
		if (this.idtoindex.ContainsKey(id))
		{
			if (!this.HasRead(id))
			{
				int index = (int)this.idtoindex[id];
				this.jsonlist[index].SetField("has_read", new JSONObject(true));
				this.IncreaseUnreadNum(-1);
				CFileUtil.SaveFile(this.IndexFileName(), this.indexJson.ToString());
				JSONObject jSONObject = this.jsonlist[index];
				CFileUtil.SaveFile(this.IndexSubFileName(id), jSONObject.ToString());
			}
		}
		return 0;
	}
	
	public int MarkAsRead(List<long> ids)
	{
		for (int i = 0; i < ids.Count; i++)
		{
			Debuger.Log("mark mail as readed,id=" + ids[i]);
			this.MarkAsRead(ids[i]);
		}
		return 0;
	}
	
	/// <summary>
	/// Collects every id in the map and marks each one, saving per mail.
	/// </summary>
	public int MarkAllAsRead()
	{
		List<long> list = new List<long>();
		foreach (DictionaryEntry dictionaryEntry in this.idtoindex)
		{
			long num = long.Parse(dictionaryEntry.Key.ToString());
			list.Add(num);
		}
		this.MarkAsRead(list);
		return 0;
	}
	
	/// <summary>
	/// Wipes every file for this kind but carries read_max_id into the new empty index; it is read
	/// from disk before the folder is deleted.
	/// </summary>
	public int Clear()
	{
		int readMaxId = this.GetReadMaxId();
		DirectoryInfo directoryInfo = new DirectoryInfo(this.DataPath());
		if (directoryInfo.Exists)
		{
			Directory.Delete(this.DataPath(), true);
		}
		this.jsonlist.Clear();
		this.idtoindex.Clear();
		this.InitDir();
		this.CreateIndex(readMaxId);
		return 0;
	}
	
	/// <summary>
	/// The HasRead check must run before RemoveAt because it looks the mail up by its stored
	/// position. After removal, later entries are shifted down by Rebuild: for ids at positions 0,
	/// 1, 2, deleting position 1 moves the third to 1.
	/// </summary>
	public int Delete(long id)
	{
		if (this.idtoindex.ContainsKey(id))
		{
			this.IncreaseNum(-1);
			if (!this.HasRead(id))
			{
				this.IncreaseUnreadNum(-1);
			}
			int index = (int)this.idtoindex[id];
			this.jsonlist.RemoveAt(index);
			int index2 = (int)this.idtoindex[id];
			this.idtoindex.Remove(id);
			string text = this.MailFileName(id);
			FileInfo fileInfo = new FileInfo(text);
			string text2 = this.IndexSubFileName(id);
			FileInfo fileInfo2 = new FileInfo(text2);
			if (fileInfo.Exists)
			{
				File.Delete(this.MailFileName(id));
			}
			if (fileInfo2.Exists)
			{
				File.Delete(this.IndexSubFileName(id));
			}
			CFileUtil.SaveFile(this.IndexFileName(), this.indexJson.ToString());
			this.Rebuild(index2);
		}
		else
		{
			Debuger.LogWarning("invalid mail id=" + id);
		}
		return 0;
	}
	
	/// <summary>
	/// Shifted positions are gathered in a separate table and applied afterwards, because changing
	/// a Hashtable while enumerating it throws. Entries at or before pos keep their value.
	/// </summary>
	private void Rebuild(int pos)
	{
		Hashtable hashtable = new Hashtable();
		foreach (DictionaryEntry dictionaryEntry in this.idtoindex)
		{
			long num = (long)dictionaryEntry.Key;
			int num2 = (int)dictionaryEntry.Value;
			if (num2 > pos)
			{
				num2--;
				if (hashtable.ContainsKey(num))
				{
					hashtable.Remove(num);
				}
				hashtable.Add(num, num2);
			}
		}
		foreach (DictionaryEntry dictionaryEntry2 in hashtable)
		{
			long num = (long)dictionaryEntry2.Key;
			int num2 = (int)dictionaryEntry2.Value;
			if (this.idtoindex.ContainsKey(num))
			{
				this.idtoindex.Remove(num);
			}
			this.idtoindex.Add(num, num2);
		}
	}
	
	/// <summary>
	/// Unknown ids in the list only log a warning.
	/// </summary>
	public int Delete(List<long> ids)
	{
		for (int i = 0; i < ids.Count; i++)
		{
			this.Delete(ids[i]);
		}
		return 0;
	}
	
	/// <summary>
	/// A body that is missing, blank or fails to parse makes the mail be deleted and null returned;
	/// since deletion shifts later positions down, the next mail then sits at this same index.
	/// </summary>
	public JSONObject ReadByIndex(int index)
	{
		if (index >= this.jsonlist.Count)
		{
			return null;
		}
		long id = this.jsonlist[index]["id"].longNumber;
		JSONObject jSONObject = null;
		try
		{
			jSONObject = this.Read(id);
		}
		catch
		{
		}
		if (jSONObject == null)
		{
			this.Delete(id);
		}
		return jSONObject;
	}
	
	public void DeleteByIndex(int index)
	{
		long id = this.jsonlist[index]["id"].longNumber;
		this.Delete(id);
	}
	
	/// <summary>
	/// Returns the entry (id, has_read, extra fields) rather than the body; null past the end.
	/// </summary>
	public JSONObject ReadIndexFileByIndex(int index)
	{
		if (index >= this.jsonlist.Count)
		{
			return null;
		}
		return this.jsonlist[index];
	}
	
	/// <summary>
	/// Reads the body file only when the id is known; unknown ids, missing files and blank files
	/// all give null.
	/// </summary>
	public JSONObject Read(long id)
	{
		JSONObject result = null;
		if (this.idtoindex.ContainsKey(id))
		{
			string text = this.MailFileName(id);
			FileInfo fileInfo = new FileInfo(text);
			if (fileInfo.Exists)
			{
				string text2 = CFileUtil.LoadFile(text);
				if (text2 != null && text2.Trim() != string.Empty)
				{
					result = new JSONObject(text2);
				}
			}
		}
		else
		{
			Debuger.LogWarning("invalid mail id=" + id);
		}
		return result;
	}
	
	/// <summary>
	/// An id already stored is ignored. When the store has reached Const.MAILMAXCOUNT, the mail at
	/// position 0 is deleted until there is room. Mail of kind 1 is saved as already read and does
	/// not raise unread_num; extra fields in others are stored as strings.
	/// </summary>
	public int Write(long id, JSONObject json, Hashtable others = null)
	{
		if (this.idtoindex.ContainsKey(id))
		{
			return 0;
		}
		while (this.idtoindex.Count >= Const.MAILMAXCOUNT)
		{
			this.Delete(this.jsonlist[0]["id"].longNumber);
		}
		this.IncreaseNum(1);
		int num = this.jsonlist.Count;
		this.idtoindex.Add(id, num);
		JSONObject json2 = new JSONObject(JSONObject.Type.OBJECT);
		json2.AddField("id", new JSONObject(id));
		bool val = false;
		if (this.mailKind == 1)
		{
			val = true;
		}
		else
		{
			this.IncreaseUnreadNum(1);
		}
		json2.AddField("has_read", new JSONObject(val));
		json2.AddField("version", JSONObject.StringJson(Const.version.ToString("0.0")));
		if (others != null)
		{
			foreach (DictionaryEntry dictionaryEntry in others)
			{
				json2.AddField(dictionaryEntry.Key.ToString(), JSONObject.StringJson(dictionaryEntry.Value.ToString()));
			}
		}
		this.jsonlist.Add(json2);
		CFileUtil.SaveFile(this.IndexSubFileName(id), json2.ToString());
		// The master index must be saved before UpdateReadMaxId, because that method reloads the
		// index from disk and replaces indexJson with it; saving later would lose the new counts.
		CFileUtil.SaveFile(this.IndexFileName(), this.indexJson.ToString());
		CFileUtil.SaveFile(this.MailFileName(id), json.ToString());
		this.UpdateReadMaxId(id);
		return 0;
	}
	
	public long IndexToId(int index)
	{
		long result = -1L;
		if (this.jsonlist.Count > index)
		{
			result = this.jsonlist[index]["id"].longNumber;
		}
		return result;
	}
	
	/// <summary>
	/// Adds spin to num, clamping at zero: num 0 with spin -1 stays 0. The change is only in memory
	/// until a caller saves the index.
	/// </summary>
	private void IncreaseNum(int spin)
	{
		int num = (int)this.indexJson["num"].number;
		if (num + spin < 0)
		{
			num = 0;
		}
		else
		{
			num += spin;
		}
		this.indexJson.SetField("num", new JSONObject(num));
	}
	
	/// <summary>
	/// Same clamping as IncreaseNum, applied to unread_num.
	/// </summary>
	private void IncreaseUnreadNum(int spin)
	{
		int num = (int)this.indexJson["unread_num"].number;
		if (num + spin < 0)
		{
			num = 0;
		}
		else
		{
			num += spin;
		}
		this.indexJson.SetField("unread_num", new JSONObject(num));
	}
	
	private string IndexFileName()
	{
		// For kind 2 this gives DataPath plus "2_index.json".
		string result = this.DataPath() + this.mailKind + "_index.json";
		return result;
	}
	
	public string DataPath()
	{
		return this.datapath;
	}
	
	private string IndexSubFileName(long id)
	{
		string result = this.DataPath() + this.mailKind + "_index_" + id + ".json";
		return result;
	}
	
	public void InitDir()
	{
		DirectoryInfo directoryInfo = new DirectoryInfo(this.DataPath());
		if (!directoryInfo.Exists)
		{
			directoryInfo.Create();
		}
	}
	
	private string MailFileName(long id)
	{
		string result = this.DataPath() + this.mailKind + "_" + id + ".json";
		return result;
	}
	
	/// <summary>
	/// Largest id among per-mail entry file names, or 0 when the folder is missing or has none.
	/// </summary>
	private int GetMaxFileId()
	{
		int num = 0;
		DirectoryInfo directoryInfo = new DirectoryInfo(this.DataPath());
		if (!directoryInfo.Exists)
		{
			return 0;
		}
		FileInfo[] files = directoryInfo.GetFiles();
		for (int i = 0; i < files.Length; i++)
		{
			if (files[i].FullName.StartsWith(this.DataPath() + this.mailKind + "_index_"))
			{
				string text = files[i].Name.Replace(this.mailKind + "_index_", string.Empty).Replace(".json", string.Empty);
				int num2 = int.Parse(text);
				if (num <= num2)
				{
					num = num2;
				}
			}
		}
		return num;
	}
	
	/// <summary>
	/// Replaces the in-memory index with zeroed counters and the given read_max_id and writes it
	/// out.
	/// </summary>
	private int CreateIndex(int read_max_id = 0)
	{
		string text = this.IndexFileName();
		this.indexJson = new JSONObject(JSONObject.Type.OBJECT);
		this.indexJson.AddField("num", 0);
		this.indexJson.AddField("unread_num", 0);
		this.indexJson.AddField("read_max_id", read_max_id);
		CFileUtil.SaveFile(text, this.indexJson.ToString());
		return 0;
	}
	
	/// <summary>
	/// Reads the file on disk rather than indexJson; returns 0 when the file or the field is
	/// missing.
	/// </summary>
	public int GetReadMaxId()
	{
		string path = this.IndexFileName();
		if (!File.Exists(path))
		{
			return 0;
		}
		string text = CFileUtil.LoadFile(path);
		JSONObject jSONObject = new JSONObject(text);
		if (jSONObject["read_max_id"] == null || jSONObject["read_max_id"].type == JSONObject.Type.NULL)
		{
			return 0;
		}
		int result = (int)jSONObject["read_max_id"].number;
		return result;
	}
	
	/// <summary>
	/// Negative ids and a missing index file are ignored. Otherwise the stored maximum rises to id
	/// when id is at least as large: with 40 stored, writing 35 keeps 40 and writing 52 stores 52.
	/// The reloaded object becomes indexJson.
	/// </summary>
	private void UpdateReadMaxId(long id)
	{
		if (id < 0L)
		{
			return;
		}
		string path = this.IndexFileName();
		if (!File.Exists(path))
		{
			return;
		}
		string text = CFileUtil.LoadFile(path);
		JSONObject jSONObject = new JSONObject(text);
		if (jSONObject["read_max_id"] == null || jSONObject["read_max_id"].type == JSONObject.Type.NULL)
		{
			jSONObject.AddField("read_max_id", new JSONObject(id));
		}
		else
		{
			long num = jSONObject["read_max_id"].longNumber;
			if (num <= id)
			{
				num = id;
			}
			jSONObject.SetField("read_max_id", new JSONObject(num));
		}
		this.indexJson = jSONObject;
		CFileUtil.SaveFile(path, jSONObject.ToString());
	}

}
