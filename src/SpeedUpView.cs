/*
 * Shows a window of speed-up items for one timed action, with a countdown, a gem cost and a
 * progress slider for finishing that action at once. view_init prepares the named UI nodes and
 * binds the vertical item list, whose rows are filled by SetSpeedUpItemValue. view_open reads the
 * action id, callback and item list from the hashtable, then builds the view.
 * InitNormalSpeedupView switches between the instant and free button roots and starts a
 * once-per-second CheckTaskStatus poll. That poll refreshes the time, cost and slider, moves to
 * the free layout once little enough time remains, and stops when the action ends or no longer
 * matches.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 加速窗口
/// </summary>
public class SpeedUpView : WindowBaseView
{
    /// <summary>
    /// Aliases the base container uit; lookups use the names passed to Prepare in view_init.
    /// </summary>
    TransContainer ui_items { get { return uit; } }
    private UIPlayTween m_play_tween;
    private List<Item> items;
    /// <summary>
    /// Handed to inst_obj_list.Init as the vertical step between rows.
    /// </summary>
    private int SPEED_UP_ITEM_HEIGHT = 130;
    private string forecast_speed_up_item = "march_speed_up_item";
    /// <summary>
    /// Calls SetSpeedUpItemValue for each row index it shows.
    /// </summary>
    private InstantianObjList inst_obj_list = new InstantianObjList();
    private string m_action_callback = string.Empty;
    /// <summary>
    /// Stays -1 until view_open stores the id of the action being sped up.
    /// </summary>
    private long m_action_id = -1;
    
    #region MonoBehaviour functions
    public override void view_init(Hashtable hashtable)
    {
        ui_items.Prepare( 
        new string[] 
        {
            "title_lable",
            "instant_gems_label",
            "instant_button_root",
            "instant_btn",
            "march_instant_speed_up",
            "instant_speed_up",
            "free_button_root",
            "march_speed_up_list",
            "march_speed_up_item",
            "normal_frame"
        }
        );

        // The row prefab is loaded by name from prefabPath plus forecast_speed_up_item.
        GameObject prefab = (GameObject)ResourceManager.Load(prefabPath + forecast_speed_up_item);
        inst_obj_list.Init(ui_items["march_speed_up_list"].transform, ui_items["march_speed_up_item"].transform, prefab,
               (float)SPEED_UP_ITEM_HEIGHT, 0.0f, 1, InstantianObjList.ScrollDirection.Vertical);
        // The callback indexes items, so rows must not be filled before view_open sets items;
        // SetLayerMaxIdx is only called after that.
        inst_obj_list.SetDynamic(SetSpeedUpItemValue);
        m_play_tween = m_trans.GetComponent<UIPlayTween>();
    }

    public override IEnumerator view_open(Hashtable hashtable)
    {
        // All four keys are required, and each cast throws if its key is missing or holds another
        // type.
        bool re_pos = (bool)hashtable["re_pos"];
        m_action_id = (long)hashtable["action_id"];
        m_action_callback = (string)hashtable["action_callback"];
        SpeedUp speed_up = (SpeedUp)hashtable["speed_up"];
        // Keeps a reference to the SpeedUp's own list rather than a copy.
        items = speed_up.items;
        Util.SetActive(m_trans, true);
        m_play_tween.Play(true);
        // Opens in instant (gem) mode; CheckTaskStatus switches to free mode later if the
        // remaining time allows it.
        InitNormalSpeedupView(false, re_pos);
        yield break;
    }

    public override IEnumerator view_close(Hashtable hashtable)
    {
        // Without a tween the window is hidden directly.
        if (m_play_tween != null)
        {
            m_play_tween.Play(false);
        }
        else
        {
            Util.SetActive(m_trans, false);
        }
        yield break;
    }
    #endregion

    #region ui_controller functions

    private void SetSpeedUpItemValue(Transform trans, int index)
    {
        Item item = items[index];
        ui_items[trans]["item_icon"].icon = item.itemNameIcon;
        // Encodes index, item id and gem cost with Util.AddParam and puts them in front of the
        // row's existing name.
        trans.name = Util.AddParam(index) + Util.AddParam(item.item_id) + Util.AddParam(item.gem_count) + trans.name;
        //当拥有数量为0时，可以购买或者使用
        if (item.num != 0)
        {
            ui_items[trans]["buy_and_use_root"].active = false;
            ui_items[trans]["use_root"].active = true;
            // The owned count is formatted through DocmData.GetEscLabel with label id 28004.
            ui_items[trans]["own_num_label"].text = DocmData.GetEscLabel(28004, item.num.ToString());
        }
        else
        {
            ui_items[trans]["use_root"].active = false;
            ui_items[trans]["buy_and_use_root"].active = true;
            ui_items[trans]["gems_label"].text = item.gem_count.ToString();
        }
        ui_items[trans]["item_name_label"].text = item.itemName;
        ui_items[trans]["item_desc_label"].text = item.desc;
    }
    
    /// <summary>
    /// 初始化 部队返回，重建 activitys 等快捷加速
    /// </summary>
    /// <param name="enough">做判断，显示使用免费加速还是金币加速</param>
    /// <param name="re_pos">需不需要定位</param>
    private void InitNormalSpeedupView(bool enough = false, bool re_pos = true)
    {
        // Cancelling first keeps a single repeating poll, even when CheckTaskStatus itself calls
        // this method.
        CancelInvoke("CheckTaskStatus");
        ui_items["march_instant_speed_up"].active = false;
        if (enough)
        {
            ui_items["free_button_root"].active = true;
            ui_items["instant_button_root"].active = false;
        } 
        else
        {

            ui_items["instant_button_root"].active = true;
            ui_items["free_button_root"].active = false;
        }
        // Sizes the list to items.Count rows; re_pos decides whether the list repositions.
        inst_obj_list.SetLayerMaxIdx(items.Count, re_pos, false);
        // First check after 0.01 s, then every second.
        InvokeRepeating("CheckTaskStatus", 0.01f, 1.0f);
    }
    public void CheckTaskStatus()
    {
        // Looked up again on every tick, so a changed finish time is picked up.
        SpeedUpBase speedUpBase = SpeedUpModel.GetSpeedUpBase(m_action_id);
        // Polling continues only while the ids match, time remains and the window is active.
        if (speedUpBase.action_id == m_action_id 
            && speedUpBase.finish_time - TimerManager.GameTime() > 0 
            && Util.GetActive(m_trans.gameObject))
        {
            switch (speedUpBase.specailResearchType)
            {
                case 0:
                case 1:
                    // Example: with 100 s left and freeInstantTime 300, 100 <= 300 and the free
                    // root is hidden, so the view switches. The active check stops this from
                    // re-running every tick.
                    if (speedUpBase.finish_time - TimerManager.GameTime() <= speedUpBase.freeInstantTime
                        && !ui_items["free_button_root"].active)
                    {
                        // re_pos falls back to its default of true here; the poll is cancelled and
                        // restarted inside.
                        InitNormalSpeedupView(true);
                    }
                    break;
                default:
                    break;
            }
            UpdateGemsAndProgress(speedUpBase);
        } 
        else
        {
            // The poll stops on every failed check. A broadcast happens only when time has run out
            // and the window is active. A mismatch with time left, or an inactive window, ends
            // silently.
            CancelInvoke("CheckTaskStatus");
            if (speedUpBase.finish_time - TimerManager.GameTime() <= 0
                && Util.GetActive(m_trans.gameObject))
            {
                // While a guide runs, a finished matching action reopens SpeedUp with the same id
                // instead of closing it.
                if (GuideModel.IsGuideing())
                {
                    if (speedUpBase.action_id == m_action_id)
                    {
                        Hashtable hashtable = new Hashtable();
                        hashtable.Add("action_id", m_action_id);
                        MsgManager.Broadcast(MsgHelper.Action("SpeedUp", "action_open"), hashtable);
                    }
                    else
                    {
                        MsgManager.Broadcast(MsgHelper.Action("SpeedUp", "action_close"), null);
                    }
                }
                else
                {
                    MsgManager.Broadcast(MsgHelper.Action("SpeedUp", "action_close"), null);
                }
            }
        }
    }

    public void UpdateGemsAndProgress(SpeedUpBase speedUpBase)
    {
        // Remaining seconds are formatted by Util.SecToString.
        ui_items["instant_speed_up"].text = Util.SecToString(speedUpBase.finish_time - TimerManager.GameTime());
        ui_items["instant_gems_label"].text = speedUpBase.instantCost.ToString();

        // Elapsed fraction of the total time. For example, total 600 with 150 left gives (600 −
        // 150) / 600 = 0.75.
        ui_items["instant_speed_up"].sliderValue = (float)(speedUpBase.total_time - (speedUpBase.finish_time - TimerManager.GameTime())) / (float)speedUpBase.total_time;
    }
    #endregion

}
