/// <summary>
/// Static accessors over configuration tables fetched by name from DataManager: sale promotions,
/// client config, and the guide and inspire sections of op_guide. Each returns the requested JSON
/// section, or null when the table is missing or, for op_guide, the field is absent. GetIdfaAd
/// differs: it always returns an IdfaAd, which stays unavailable unless op_svr_conf has an entry
/// for the current server id with an ad section. In that case the first element under the first ad
/// key fills in rate, message, interval and cache time and marks the promotion available.
/// </summary>
public class OpData {
	/// <summary>
	/// Gets the iap promote data.
	/// </summary>
	/// <returns>The iap promote data.</returns>
	public static JSONObject GetIapPromoteData() {
		var table = DataManager.GetTable("op_iap_sale");

		if (table != null) {
			return table.json["promote"];
		}

		return null;
	}

	public static JSONObject GetIapData() {
		var table = DataManager.GetTable("op_client_conf");

		if (table != null) {
			return table.json;
		}

		return null;
	}

    #region base guide

	public static JSONObject GetGuidConfig() {
		var table = DataManager.GetTable("op_guide");

		if (table != null && table.json.HasField("guid_config")) {
			return table.json["guid_config"];
		}

		return null;
	}

    // the config of quest guide
	public static JSONObject GetQuestGuideConfig() {
		var table = DataManager.GetTable("op_guide");

		if (table != null && table.json.HasField("quest_guide_config")) {
			return table.json["quest_guide_config"];
		}

		return null;
	}

	public static JSONObject GetGuidRequirement() {
		var table = DataManager.GetTable("op_guide");

		if (table != null && table.json.HasField("requirement")) {
			return table.json["requirement"];
		}

		return null;
	}

	public static JSONObject GetGuideTrigger() {
		var table = DataManager.GetTable("op_guide");

		if (table != null && table.json.HasField("guide_trigger")) {
			return table.json["guide_trigger"];
		}

		return null;
	}
    #endregion

    #region inspire guide 
    // strengthen guide

	public static JSONObject GetInspireConfig() {
		var table = DataManager.GetTable("op_guide");

		if (table != null && table.json.HasField("inspire_config")) {
			return table.json["inspire_config"];
		}

		return null;
	}

	public static JSONObject GetInspireTrigger() {
		var table = DataManager.GetTable("op_guide");

		if (table != null && table.json.HasField("inspire_trigger")) {
			return table.json["inspire_trigger"];
		}

		return null;
	}
    #endregion

    /// <summary>
    /// Gets the idfaAd
    /// </summary>
    public static IdfaAd GetIdfaAd() {
		var idfa = new IdfaAd {
			isPromoteAvailable = false
		};

		var table = DataManager.GetTable("op_svr_conf");

		if (table != null) {
			var json = table.json;

			if (JSONObject.IsValid(json)) {
				var svrId = UserData.GetServerId();

				json = json[svrId.ToString()];

				if (JSONObject.IsValid(json)) {
					json = json["ad"];

					if (json.keys.Count > 0) {
						json = json[json.keys[0]];

						for (var i = 0; i < json.list.Count; i++) {
							json = json[0];
							idfa.promoteIcon = DataUtil.GetIconName(ICON_TYPE.ICON_MISSING, 23);
							idfa.rate = (int) json["a1"].number;
							idfa.ad_message = json["a2"].str;
							idfa.initInterval = json["a3"].number;
							idfa.cacheTime = json["a4"].number;
							idfa.isPromoteAvailable = true;
							break;
						}
					}
				}
			}
		}


		return idfa;
	}
}
