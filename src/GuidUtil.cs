/*
 * Loads the ordered steps for one guide id from the guide config and hands them out one at a time.
 * Each constructor fixes the id and then calls GetGuid to fill steps. The parameterless one takes
 * the id from GuideModel.GetCurGuidStep; the other takes it as passed. Callers then alternate
 * IsFinish and NextStep, which share and advance the cursor currIndex. GetGuid rebuilds the list
 * but leaves currIndex where it is.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuidUtil {

    /// <summary>
    /// Position of the next step to hand out; starts at Const.IndexZero and only ever grows.
    /// </summary>
    private int currIndex;
    private int step;
    /// <summary>
    /// Parsed steps in config order; stays empty when the config has no entry for step.
    /// </summary>
    private List<GuideStep> steps;


    public GuidUtil()
    {
        currIndex = Const.IndexZero;
        step = GuideModel.GetCurGuidStep();
        GetGuid();
    }

    public GuidUtil(int step)
    {
        currIndex = Const.IndexZero;
        this.step = step;
        GetGuid();
    }

    public bool IsFinish()
    {
        // True once the cursor has passed the last step, and true at once when no steps were
        // loaded.
        return currIndex >= steps.Count;
    }

    public GuideStep NextStep()
    {
        // Past the end this returns a new default GuideStep rather than null, and the cursor does
        // not move.
        GuideStep tmp;
        tmp = new GuideStep();
        if (currIndex < steps.Count)
        {
            tmp = steps[currIndex];
            ++currIndex;
        }
        return tmp;
    }


    public void GetGuid()
    {
        // Any previous list is replaced; an invalid config, or one without the key
        // step.ToString(), leaves it empty.
        steps = new List<GuideStep>();
        JSONObject json = OpData.GetGuidConfig();
        if (JSONObject.IsValid(json) && json.HasField(step.ToString()))
        {
            json = json[step.ToString()];
            for (int i = 0, orderEnd = json.list.Count; i < orderEnd; i++)
            {
                JSONObject stepJson = json[i];
                GuideStep tmp;
                tmp = new GuideStep();
                tmp.ui_type = (int)(stepJson["ui_type"].number);
                tmp.click_object = stepJson["click_object"].str;

                // 引导上点击和目标点击指向的是建筑数据，需要解析
                int tryIndex = 0;
                // An integer value is read as a building reference, so "5" becomes "[" +
                // BuildingModel.GetMaxLevelLocation(5) + "]place"; any other string is kept as it
                // is.
                if (int.TryParse(tmp.click_object, out tryIndex))
                {
                    tmp.click_object = "[" + BuildingModel.GetMaxLevelLocation(tryIndex) + "]place";
                }

                tmp.isblack = (int)(stepJson["black_layer"].number);
                tmp.captionStatus = (int)(stepJson["caption_status"].number);
                tmp.arrow = (int)(stepJson["arrow"].number);
                tmp.caption = (int)(stepJson["caption"].number);
                tmp.target = stepJson["target"].str;

                // 引导上点击和目标点击指向的是建筑数据，需要解析
                if (int.TryParse(tmp.target, out tryIndex))
                {
                    tmp.target = "[" + BuildingModel.GetMaxLevelLocation(tryIndex) + "]place";
                }

                // force_check counts as true only when its number is exactly 1.
                tmp.check = stepJson["force_check"].number == 1 ? true : false;
                tmp.camera = stepJson["camera"].str;
                tmp.iconName = stepJson["icon_name"].str;
                tmp.act = stepJson["action"].str;
                tmp.actParam = stepJson["param"].str;
                tmp.subClick = stepJson["sub_click_obj"].str;
                steps.Add(tmp);
            }
        }
    }
}
