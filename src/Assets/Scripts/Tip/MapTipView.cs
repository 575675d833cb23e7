/*
 * Shows a tooltip for a selected map tile, picking one of three info panels (base, station, outer
 * space) from the tile type and filling the shared name, position and button widgets. view_open
 * reads the tile from the "map_tip" entry, fills the panels through view_set_tip, then fades the
 * window in and plays its tween. Tiles with limited resources show either a remaining supply or a
 * remaining time, refreshed once a second by UpdateLeftSupply or UpdateLeftTime. Those two timers
 * read the panel name and numbers that SetLimitedType stores in fields, so SetLimitedType must run
 * before either timer is started.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class MapTipView : WindowBaseView
{
	/// <summary>
	/// Shorthand for the inherited container; every widget lookup in this class goes through it by
	/// name or by transform.
	/// </summary>
	TransContainer widgets { get { return uit; } }
	#region module fields

	/// <summary>
	/// Optional; when it is absent, view_close hides the window directly instead of tweening it
	/// out.
	/// </summary>
	private UIPlayTween playtween = null;

    /// <summary>
    /// Supply snapshot copied from the tile by SetLimitedType: amount left at supplyTimestamp and
    /// hourly drain, used by UpdateLeftSupply to interpolate.
    /// </summary>
    long supply;
    long supplyRate;
    long supplyTimestamp = -1;

	/// <summary>
	/// Game-time moment at which the limited resource ends; UpdateLeftTime compares it against
	/// TimerManager.GameTime().
	/// </summary>
	long limitedTime = -1;
	/// <summary>
	/// Panel the running timers write into; starts as "base_info" so a timer tick never looks up an
	/// unset name.
	/// </summary>
	string limitedPanel = "base_info";

	/// <summary>
	/// Holds the three info panels, registered in view_init, so view_set_tip can switch to one with
	/// SetTab.
	/// </summary>
	TabGroup baseTabGroup = new TabGroup();
	#endregion

	#region base override

	public override void view_init(Hashtable data)
	{
		string[] widgetNames = new string[]
		{
			"Background",
			"normal_info",
			"base_info",
			"station_info",
			"space_info",
		};
		// Widgets must be prepared before the name lookups below and in every later method.
		widgets.Prepare(widgetNames);

		playtween = m_trans.GetComponent<UIPlayTween>();
		baseTabGroup.AddTab(widgets["base_info"].transform);
		baseTabGroup.AddTab(widgets["station_info"].transform);
		baseTabGroup.AddTab(widgets["space_info"].transform);
	}

	public override IEnumerator view_open(Hashtable data)
	{
		// Without a tile there is nothing to show, so the window is neither filled nor animated.
		if (data.ContainsKey("map_tip"))
		{
			view_set_tip(data);
			// Dims to near zero, waits, then fades back in, so the refilled content appears
			// without flashing the previous tile's values.
			TweenAlpha.Begin(widgets[m_trans].gameObject, 0.1f, 0.01f);
			yield return new WaitForSeconds(0.2f);
			TweenAlpha.Begin(widgets[m_trans].gameObject, 0.1f, 1);

			if (playtween != null)
			{
				playtween.Play(true);
			}
			yield return false;
		}
	}

	public override IEnumerator view_close(Hashtable data)
	{
		if (playtween != null)
		{
			playtween.Play(false);
		}
		else
		{
			widgets[m_trans].active = false;
		}

		yield return false;
	}

	#endregion

	#region inner methods

	/// <summary>
	/// 设置tip view里的显示
	/// </summary>
	/// <param name="options"></param>
	private void view_set_tip(Hashtable options)
	{
		// A window that is not active in the hierarchy is left untouched, including its
		// visibility.
		if (!gameObject.activeInHierarchy)
		{
			return;
		}

		if (!options.ContainsKey("map_tip"))
		{
			widgets[m_trans].active = false;
			return;
		}

		widgets[m_trans].active = true;
		MapTileBase tile = (MapTileBase)options["map_tip"];

		// Tile type 0 uses the station panel, 101 the base panel and 100 the space panel; any
		// other value hides the whole tip.
		switch (tile.mapTileType)
		{
			case 0:
				baseTabGroup.SetTab(widgets["station_info"].transform);
				this.SetStationType(tile);
				widgets["normal_info"]["help_btn"].active = true;
				widgets["normal_info"]["mail_btn"].active = false;
				break;
			case 101:
				baseTabGroup.SetTab(widgets["base_info"].transform);
				this.SetBaseTypeValue(tile);
				break;
			case 100:
				baseTabGroup.SetTab(widgets["space_info"].transform);
				this.SetWildnessType(tile);
				widgets["normal_info"]["help_btn"].active = true;
				widgets["normal_info"]["mail_btn"].active = false;
				break;
			default:
				widgets[m_trans].active = false;
				break;
		}
	}
    private void SetBaseTypeValue(MapTileBase mapTip)
    {        
        string panelName = "base_info";

        // playerRel 1 shows only the mail button, 0 hides both, 2 shows only mail; other values
        // leave the buttons as they were.
        switch (mapTip.playerRel)
        {
            case 1:
                widgets["normal_info"]["help_btn"].active = false;
                widgets["normal_info"]["mail_btn"].active = true;
                break;
            case 0:
                widgets["normal_info"]["mail_btn"].active = false;
                widgets["normal_info"]["help_btn"].active = false;
                break;
            case 2:
                widgets["normal_info"]["mail_btn"].active = true;
                widgets["normal_info"]["help_btn"].active = false;
                break;
            default:
                break;

        }

        // Shown by default so a tip reused from a type-100 tile, which hides it below, gets it
        // back.
        widgets[panelName]["resource_info"].active = true;
        switch (mapTip.limitedType)
        {
            // limitedType 100 has no limited resource, so the resource section stays hidden and no
            // timer is set up.
            case 100:
                this.SetBaseNormalValue(mapTip, panelName);
                this.SetButtonStatus(panelName, mapTip.playerRel, mapTip.hasWar);
                widgets[panelName]["resource_info"].active = false;
                break;
            case 0:
            case 1:
            case 2:
            case 3:
                this.SetBaseNormalValue(mapTip, panelName);
                this.SetLimitedType(mapTip, panelName);
                this.SetButtonStatus(panelName, mapTip.playerRel, mapTip.hasWar);
                // Name and level are passed to the label as one '&'-joined argument string.
                widgets[panelName]["resource_info"]["place_name"].text = DocmData.GetEscLabel(29004, mapTip.resName + "&" + mapTip.resLevel.ToString());
                break;
            case 4:
            case 5:
                this.SetBaseNormalValue(mapTip, panelName);
                this.SetLimitedType(mapTip, panelName);
                this.SetButtonStatus(panelName, mapTip.playerRel, mapTip.hasWar);
                widgets[panelName]["resource_info"]["place_name"].text = DocmData.GetEscLabel(29004, mapTip.resName + "&" + mapTip.resLevel.ToString());
                break;
            default:
                // An unknown limited type hides the whole tip, even though the normal fields were
                // not filled.
                widgets[m_trans].active = false;                
                break;
        }
    }

    /// <summary>
    /// 设置station类型的map tip
    /// </summary>
    private void SetStationType(MapTileBase mapTip)
    {
		string panelName = null;
		// This local shadows the supply field; the field keeps the value SetLimitedType stored.
		UILabel supply;
		UITexture img;
		UILabel percent;
		Vector2 localSize = new Vector2();

		switch (mapTip.mapTileType)
		{
			case 0:
			case 1:
			case 2:
			case 3:
				panelName = "station_info";
				SetSpaceNormalValue(mapTip, panelName);
				widgets["normal_info"]["name"].text = DocmData.GetEscLabel(0, mapTip.name + "&" + mapTip.macroDataId.ToString());
				SetLimitedType(mapTip, panelName);
				supply = widgets[panelName]["resource_info"]["supply"].transform.GetComponent<UILabel>();
				img = widgets[panelName]["resource_info"]["resource_img"].transform.GetComponent<UITexture>();
				percent = widgets[panelName]["resource_info"]["percent"].transform.GetComponent<UILabel>();
				percent.transform.localPosition = supply.transform.localPosition;
				img.transform.localPosition = supply.transform.localPosition;

				// Lays the row out left to right from the supply label: image at supply width +
				// 10, percent at supply width + image width + 20. With widths 60 and 24 the image
				// sits 70 and the percent 104 to the right of the supply label.
				localSize = supply.localSize;
				img.transform.localPosition += new Vector3(localSize.x + 10, 0, 0);

				percent.transform.localPosition = supply.transform.localPosition;
				percent.transform.localPosition += new Vector3(localSize.x + img.localSize.x + 20, 0, 0);

				widgets[panelName]["resource_info"]["percent"].text = mapTip.baseExtProduce.ToString() + "%";
				widgets[panelName]["resource_info"]["resource_img"].icon = mapTip.iconAtlas;
				break;
			case 4:
			case 5:
				panelName = "station_info";
				SetSpaceNormalValue(mapTip, panelName);
				widgets["normal_info"]["name"].text = DocmData.GetEscLabel(0, mapTip.name + "&" + mapTip.macroDataId.ToString());
				SetLimitedType(mapTip, panelName);
				supply = widgets[panelName]["resource_info"]["supply"].transform.GetComponent<UILabel>();
				img = widgets[panelName]["resource_info"]["resource_img"].transform.GetComponent<UITexture>();
				percent = widgets[panelName]["resource_info"]["percent"].transform.GetComponent<UILabel>();
				percent.transform.localPosition = supply.transform.localPosition;
				img.transform.localPosition = supply.transform.localPosition;

				localSize = supply.localSize;
				img.transform.localPosition += new Vector3(localSize.x + 10, 0, 0);

				percent.transform.localPosition = supply.transform.localPosition;
				percent.transform.localPosition += new Vector3(localSize.x + img.localSize.x + 20, 0, 0);

				widgets[panelName]["resource_info"]["percent"].text = mapTip.baseExtProduce.ToString() + "%";
				widgets[panelName]["resource_info"]["resource_img"].icon = mapTip.iconAtlas;
				break;
			default:
				widgets[m_trans].active = false;
				break;
		}
    }

    /// <summary>
    /// 设置外太空类型的map tip
    /// </summary>
    private void SetWildnessType(MapTileBase mapTip)
    {
        string penName = "space_info";

        this.SetSpaceNormalValue(mapTip, penName);
        // Only wildness type 1002 changes the panel; other types keep what SetSpaceNormalValue
        // set.
        int wildnessType = mapTip.wildnessType;
        switch (wildnessType)
        {
            case 1002:
                // Replaces the level requirement written by SetSpaceNormalValue with the tile's
                // own requirement text.
                widgets[penName]["choose"].active = false;
                widgets[penName]["requirement"].text = mapTip.requirement;
                break;
        }
    }

    #region section normal
    /// <summary>
    /// 设置base类型的normal部分的值
    /// </summary>
    /// <param name="mapTip"></param>
    /// <param name="panelName"></param>
    private void SetBaseNormalValue(MapTileBase mapTip, string panelName)
    {
        widgets["normal_info"]["name"].text = DocmData.GetEscLabel(0, mapTip.name + "&" + mapTip.macroDataId.ToString());
        Coord coord = mapTip.coord;
        widgets["normal_info"]["position"].text = DocmData.GetEscLabel(17, coord.x.ToString() + "&" + coord.y.ToString());

        // Clamped to 10 before formatting so a long nickname cannot overflow the label.
        string clampedString = UiUtil.ConstrainStringSafe(mapTip.playerName, 10);     // 昵称超长IE不能正确显示中文省略号，暂做此处理(#6433 12人流测 开封程序测中发现)

        widgets[panelName]["player_name"].text = DocmData.GetEscLabel(0, clampedString + "&" + mapTip.playerLv.ToString());
        widgets[panelName]["force"].text = DocmData.GetEscLabel(29002, mapTip.force.ToString());

        // A guild id of zero or below means no guild, shown with the literal "None".
        if (mapTip.playerGuildId > 0)
        {
            widgets[panelName]["alliance"].text = DocmData.GetEscLabel(29003, mapTip.GuildName);
        }
        else
        {
            widgets[panelName]["alliance"].text = DocmData.GetEscLabel(29003, "None");
        }
    }

    /// <summary>
    /// 设置空间类型基地的normal部分的值
    /// </summary>
    private void SetSpaceNormalValue(MapTileBase mapTip, string panelName)
    {
        widgets["normal_info"]["name"].text = DocmData.GetEscLabel(18, mapTip.name);
        Coord coord = mapTip.coord;
        widgets["normal_info"]["position"].text = DocmData.GetEscLabel(17, coord.x.ToString() + "&" + coord.y.ToString());

        // Every caller passes the name of a panel that has a "requirement" and a "force" child.
        widgets[panelName]["requirement"].text = DocmData.GetEscLabel(29006, mapTip.requireLevel.ToString());
        widgets[panelName]["force"].text = DocmData.GetEscLabel(29002, mapTip.force.ToString());
    }

    /// <summary>
    /// 设置底部的按钮的状态（对应着相关的几种状态）
    /// </summary>
    /// <param name="panelName"></param>
    /// <param name="type"></param>
    /// <param name="hasWar"></param>
    private void SetButtonStatus(string panelName, int type, bool hasWar)
    {
        widgets[panelName]["btn_group"]["personal"].active = widgets[panelName]["btn_group"]["reinforce"].active = widgets[panelName]["btn_group"]["other"].active = true;    // 窗口重用：先显示全部再按关系隐藏
        // Type 1 leaves only reinforce visible, 0 only personal, 2 only other; any other value
        // keeps all three.
        switch (type)
        {
            case 1:
                widgets[panelName]["btn_group"]["personal"].active = false;
                widgets[panelName]["btn_group"]["other"].active = false;
                break;
            case 0:
                widgets[panelName]["btn_group"]["reinforce"].active = false;
                widgets[panelName]["btn_group"]["other"].active = false;
                break;
            case 2:
                widgets[panelName]["btn_group"]["reinforce"].active = false;
                widgets[panelName]["btn_group"]["personal"].active = false;
                // The attack button text switches label id depending on whether the tile is at
                // war.
                if (hasWar)
                {
                    widgets[panelName]["btn_group"]["other"]["attack_btn"].text = DocmData.GetLabel(10);
                }
                else
                {
                    widgets[panelName]["btn_group"]["other"]["attack_btn"].text = DocmData.GetLabel(9);
                }
                break;
            default:
                break;
        }
    }
    #endregion

    /// <summary>
    /// 设置限时类型的显示
    /// </summary>
    private void SetLimitedType(MapTileBase mapTip, string panelName)
    {
		limitedPanel = panelName;
		// Stops both timers from any earlier tile so only the one chosen below ticks into the new
		// panel.
		CancelInvoke("UpdateLeftTime");
		CancelInvoke("UpdateLeftSupply");
		widgets[panelName]["resource_info"]["resource_run_out"].active = false;
		
		// econType 1 shows a remaining supply amount; every other value shows a remaining time.
		if (mapTip.econType == 1)
		{
			widgets[panelName]["resource_info"]["limited_time"].active = false;
			widgets[panelName]["resource_info"]["limited_product"].active = true;
			UILabel profitDesc = widgets[panelName]["resource_info"]["limited_product"]["profit_desc"].transform.GetComponent<UILabel>();
			UILabel supplyNum = widgets[panelName]["resource_info"]["limited_product"]["profit_num"].transform.GetComponent<UILabel>();

			supplyNum.transform.localPosition = profitDesc.transform.localPosition;
			Vector2 localSize = profitDesc.localSize;
			// Places the number 4 units to the right of the description's width, so a longer
			// translated description still leaves a gap.
			supplyNum.transform.localPosition += new Vector3(localSize.x + 4, 0, 0);

            supply = mapTip.resRemainSupply;
            supplyTimestamp = mapTip.resSupplyTimestamp;
            supplyRate = mapTip.resPerHourProduceRate;
            if (mapTip.resRemainValid)     // 需要根据时间每秒插值
            {
                // Starts at once and repeats every second; UpdateLeftSupply stops it itself.
                InvokeRepeating("UpdateLeftSupply", 0, 1);
            }
            else                                 // 静态数值，不需要插值
            {
                widgets[panelName]["resource_info"]["limited_product"]["profit_num"].text = this.supply.ToString();
            }
		}
		else
		{
			widgets[panelName]["resource_info"]["limited_product"].active = false;
			widgets[panelName]["resource_info"]["limited_time"].active = true;
			UILabel timeLeft = widgets[panelName]["resource_info"]["limited_time"]["time_left"].transform.GetComponent<UILabel>();
			UISprite clockImg = widgets[panelName]["resource_info"]["limited_time"]["clock_img"].transform.GetComponent<UISprite>();
			UILabel timeSec = widgets[panelName]["resource_info"]["limited_time"]["time"].transform.GetComponent<UILabel>();

			Vector2 leftSize = timeLeft.localSize;

			clockImg.transform.localPosition = timeLeft.transform.localPosition;
			// The clock is raised 1.6 and placed 4 units past the "time left" label; the time text
			// goes past both widths plus 8.
			clockImg.transform.localPosition += new Vector3(0, 1.6f, 0);
			timeSec.transform.localPosition = timeLeft.transform.localPosition;

			clockImg.transform.localPosition += new Vector3(leftSize.x + 4, 0, 0);
			timeSec.transform.localPosition += new Vector3(leftSize.x + clockImg.localSize.x + 8, 0, 0);

            limitedTime = mapTip.resRemainTime;
			if (mapTip.resRemainValid)
			{
				// Repeats every second until the time runs out or the panel is hidden.
				InvokeRepeating("UpdateLeftTime", 0, 1);                    // 本体限时基地计时器
			}
			else
			{
				widgets[panelName]["resource_info"]["limited_time"]["time"].text = Util.SecToString(mapTip.resRemainTime);
			}
		}
    }

    /// <summary>
    /// 更新没有生产数量的限时地点的倒计时时间
    /// </summary>
    private void UpdateLeftTime()
    {
        // A hidden panel ends the timer, so a closed or switched tip stops updating.
        if (!widgets[limitedPanel].selfActive)
        {
            CancelInvoke("UpdateLeftTime");
            return;
        }

        // Remaining seconds are end time minus current game time, so the label counts down without
        // storing a start time.
        if (limitedTime > TimerManager.GameTime())
        {
            widgets[limitedPanel]["resource_info"]["limited_time"]["time"].text = Util.SecToString(limitedTime - TimerManager.GameTime());
        }
        else
        {
            // At or past the end, the countdown is replaced by the run-out marker and the timer
            // stops for good.
            widgets[limitedPanel]["resource_info"]["limited_time"].active = false;
            widgets[limitedPanel]["resource_info"]["resource_run_out"].active = true;
            CancelInvoke("UpdateLeftTime");
        }
    }

    /// <summary>
    /// 更新有数量的资源点资源数量
    /// </summary>
    private void UpdateLeftSupply()
    {
        if (!widgets[limitedPanel].selfActive)
        {
            CancelInvoke("UpdateLeftSupply");
            return;
        }

        // Drains at supplyRate per hour from the snapshot time, multiplying before dividing so
        // integer math keeps precision. With supply 5000, rate 1800 and 600 seconds elapsed: 1800
        // × 600 / 3600 = 300, so 4700 is shown.
        long left = supply - (supplyRate * (TimerManager.GameTime() - supplyTimestamp) / 3600);

        // Zero or less counts as empty, showing the run-out marker and stopping the timer.
        if (left > 0)
        {
            widgets[limitedPanel]["resource_info"]["limited_product"]["profit_num"].text = left.ToString();
        }
        else
        {
            widgets[limitedPanel]["resource_info"]["limited_product"].active = false;
            widgets[limitedPanel]["resource_info"]["resource_run_out"].active = true;
            CancelInvoke("UpdateLeftSupply");
        }
    }

	#endregion
}
