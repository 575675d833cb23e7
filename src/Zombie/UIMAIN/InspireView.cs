/*
 * Shows an inspire popup whose layout depends on the detail's level, stepping through its label
 * ids one per call. view_open and view_refresh store a new InspireDetail, reset the index to zero
 * and draw the first label. view_inspire_next_button draws the next label while any remain, then
 * broadcasts a request to the Inspire action for the next detail. The index is shared state that
 * only the middle and advanced layouts advance.
 */
using UnityEngine;
using System.Collections;

public class InspireView : WindowBaseView
{
    /// <summary>
    /// Shorthand for the window's node container; the node names used below resolve through it.
    /// </summary>
    TransContainer m_packageWindow { get { return uit; } }
    protected string prefab_path = "animation/InspireFireworks/";
    /// <summary>
    /// Position of the next label to show in m_inspir.label_ids.
    /// </summary>
    private int m_current_index = 0;
    /// <summary>
    /// Replaced on open or refresh; the next button reads its label list.
    /// </summary>
    private InspireDetail m_inspir = new InspireDetail();

    public InspireView()
    {

    }

    public override void view_init(Hashtable paramsTable)
    {
        // Prepares these nodes so the indexer lookups in the layout methods resolve; inspire_desc
        // receives the label text.
        string[] nodes = new string[] { "low_detail", "middle_detail", "adv_detail", "info_content", "inspire_desc" };
        this.m_packageWindow.Prepare(nodes);
        this.m_CameraType = 80;
    }

    public override IEnumerator view_open(Hashtable paramsTable)
    {
        m_trans.gameObject.SetActive(true);
        // Reset even when no detail is passed, so a reopened view does not continue from an old
        // index.
        m_current_index = 0;
        if (paramsTable.ContainsKey("inspire_detail"))
        {
            InspireDetail detail = (InspireDetail)paramsTable["inspire_detail"];
            m_inspir = detail;
            m_current_index = 0;//重头开始启动动画.
            SetInspireDetailView(detail);
        }
        yield return false;
    }

    public override IEnumerator view_close(Hashtable paramsTable)
    {
        Util.SetActive(m_trans, false);
        yield break;
    }

    //鼓舞播放完毕,鼓舞提示关闭事件处理
    public void view_inspire_next_button(Hashtable paramsTable)
    {
        // Example with three label ids: open shows label 0 and leaves the index at 1, two presses
        // show labels 1 and 2 and reach 3, and the third press broadcasts for the next inspire.
        if (m_current_index < m_inspir.label_ids.Count)
        {
            InspireDetail detail = m_inspir;
            SetInspireDetailView(detail);
        }
        else
        {
            MsgManager.Broadcast(MsgHelper.Action("Inspire", "action_get_next_inspire"), new Hashtable());
        }
    }

    public void view_refresh(Hashtable paramsTable)
    {
        if (paramsTable.ContainsKey("inspire_detail"))
        {
            InspireDetail detail = (InspireDetail)paramsTable["inspire_detail"];
            m_inspir = detail;
            m_current_index = 0;
            SetInspireDetailView(detail);
        }
    }

    private IEnumerator AutoExit()
    {
        // Waits the model's interval, then asks the Inspire action to close the window.
        yield return new WaitForSeconds(InspireModel.InspireInterval);
        MsgManager.Broadcast(MsgHelper.Action("Inspire", "action_close"), new Hashtable());
        yield return false;
    }

    private void SetInspireDetailView(InspireDetail inspir)
    {
        // A level matching no case leaves every node's visibility unchanged.
        switch (inspir.level)
        {
            case (int)INSPIRE_LEVEL.LOW:
                SetInpireLowLevel(inspir);
                break;
            case (int)INSPIRE_LEVEL.MIDDLE:
                SetInpireMiddleLevel(inspir);
                break;
            case (int)INSPIRE_LEVEL.ADV:
                SetInpireAdvLevel(inspir);
                break;
            case (int)INSPIRE_LEVEL.LEVEL_UP:
                SetInpireLevelUp(inspir);
                break;
        }
    }

    //初级鼓舞
    private void SetInpireLowLevel(InspireDetail inspir)
    {
        this.m_packageWindow["low_detail"].active = true;
        this.m_packageWindow["middle_detail"].active = false;
        this.m_packageWindow["adv_detail"].active = false;
        this.m_packageWindow["info_content"].active = false;
    }

    //中级鼓舞
    private void SetInpireMiddleLevel(InspireDetail inspir)
    {
        this.m_packageWindow["low_detail"].active = false;
        this.m_packageWindow["middle_detail"].active = true;
        this.m_packageWindow["adv_detail"].active = false;
        this.m_packageWindow["info_content"].active = true;
        this.m_packageWindow["middle_detail"]["patical"].active = false;

        if (m_current_index < inspir.label_ids.Count)
        {
            // Post-increment reads the current label id, then advances, so each call shows the
            // next label.
            this.m_packageWindow["inspire_desc"].text = DocmData.GetGuideLabel(inspir.label_ids[m_current_index++]);
        }

    }

    //高级鼓舞
    private void SetInpireAdvLevel(InspireDetail inspir)
    {
        this.m_packageWindow["low_detail"].active = false;
        this.m_packageWindow["middle_detail"].active = false;
        this.m_packageWindow["adv_detail"].active = true;
        this.m_packageWindow["info_content"].active = true;
        this.m_packageWindow["adv_detail"]["cha_back_lit"].active = false;
        if (m_current_index < inspir.label_ids.Count)
        {
            this.m_packageWindow["inspire_desc"].text = DocmData.GetGuideLabel(inspir.label_ids[m_current_index++]);
        }
    }

    //鼓舞等级提升
    private void SetInpireLevelUp(InspireDetail inspir)
    {
        // Level-up hides all four nodes and shows no label text.
        this.m_packageWindow["low_detail"].active = false;
        this.m_packageWindow["middle_detail"].active = false;
        this.m_packageWindow["adv_detail"].active = false;
        this.m_packageWindow["info_content"].active = false;
    }
}
