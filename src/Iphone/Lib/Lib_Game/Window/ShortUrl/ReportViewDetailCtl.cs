/*
 * Controller for the report detail window: on open it passes the report detail on to the view, and
 * it handles the close button and a tap on a coordinate. A coordinate tap closes every window
 * except three named ones and asks for a switch to the world map. It then polls once a second
 * until the switch has finished, and broadcasts an open request for the map tip at that position.
 * worldMapPoint carries the target from the tap to the polling callbacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class ReportViewDetailCtl : WindowBaseCtl
{
    private Coord worldMapPoint = new Coord();
    public ReportViewDetailCtl()
    {

    }

    public override IEnumerator action_open(Hashtable param)
    {
        yield return StartCoroutine(base.action_open(param));

        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }

        // A missing entry still passes an empty ReportDetail on, so the parameter is set even when
        // the caller sent none.
        ReportDetail tempReportDetail = new ReportDetail();
        if (param.ContainsKey("report_detail"))
        {
            tempReportDetail = (ReportDetail)param["report_detail"];
        }
        AddParam("report_detail", tempReportDetail);
    }

    public override IEnumerator action_close(Hashtable param)
    {
        yield break;
    }

    private void SwitchToWorldMap(Coord point)
    {
		WindowManager.CloseAllWindow(new List<string>(){"Main_uiwindow", "Login_uiwindow", "NewHandGuide_uiwindow"});
        MdUtil.SwitchToWorldMap(point.x, point.y);

		// The scene is checked right after the switch request. From MainScene it waits until the
		// scene has changed; on the world map it waits until this window is no longer active.
		if (SceneManager.GetCurScene() == "MainScene")
		{
			worldMapPoint = point;
			InvokeRepeating("DelayOpenMapTip", 0.01f, 1.0f);
		}
		else if (SceneManager.GetCurScene() == "WorldMap")
		{
			worldMapPoint = point;
			InvokeRepeating("DelayOpenMapTipOnWorldMap", 0.01f, 1.0f);
		}
    }

	private void DelayOpenMapTip()
	{
		if (SceneManager.GetCurScene() != "MainScene")
		{
			CancelInvoke("DelayOpenMapTip");
			Hashtable ht = new Hashtable();
			ht.Add("position_id", CityModel.CoordToId(worldMapPoint));
			MsgManager.Broadcast(MsgHelper.Action("MapTip", "action_open"), ht);
		}
	}

	private void DelayOpenMapTipOnWorldMap()
	{
		if (!Util.GetActive(m_trans.gameObject))
		{
			CancelInvoke("DelayOpenMapTipOnWorldMap");
			Hashtable ht = new Hashtable();
			ht.Add("position_id", CityModel.CoordToId(worldMapPoint));
			MsgManager.Broadcast(MsgHelper.Action("MapTip", "action_open"), ht);
			Debug.LogError("test");
		}
	}

    //请求关闭界面
    public IEnumerator action_items_close_button(Hashtable param)
    {
        MsgManager.Broadcast(MsgHelper.Action("ReportViewDetail", "action_close"), null);

        yield break;
    }

    /// <summary>
    /// Expects "user_crood" as a string that Util.StringToCrood turns into a Coord.
    /// </summary>
    public IEnumerator action_user_crood(Hashtable param)
    {
        string tempLocation = (string)param["user_crood"];
        SwitchToWorldMap(Util.StringToCrood(tempLocation));

        yield break;
    }
}
