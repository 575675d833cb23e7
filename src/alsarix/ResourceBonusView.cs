/*
 * Shows the production bonus window for one resource. view_init builds a vertical item list from
 * the resource_bonus_item prefab and registers SetResourceBonusItemValue as its fill callback.
 * view_open stores the production list and fills the header from the type detail, then sizes the
 * item list to one row per production entry. The callback reads m_rpb_list by index, and view_open
 * replaces that list on every open.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ResourceBonusView : WindowBaseView {
    TransContainer m_ui { get { return uit; } }
    /// 成員宣告 ///
    private UIPlayTween m_Tween;
    private InstantianObjList list_rbi = new InstantianObjList();
    private List <ResourceProductionBreif> m_rpb_list = new List <ResourceProductionBreif>();

    /// 方法 ///
    public ResourceBonusView() {
    }

    // 界面初始化
    public override void view_init(Hashtable param) {
        m_Tween = m_trans.GetComponent<UIPlayTween>();

        GameObject resource_bonus_item = (GameObject)ResourceManager.Load(prefabPath + "resource_bonus_item");
        list_rbi.Init(m_ui["base_bonus_list_root"].transform, m_ui["base_bonus_list"].transform, resource_bonus_item, 
                      70, 0, 1, InstantianObjList.ScrollDirection.Vertical);
        list_rbi.SetDynamic(SetResourceBonusItemValue);
    }

    // 開啟介面
    public override IEnumerator view_open(Hashtable param) {
        Util.SetActive(m_trans, true);
        m_Tween.Play(true);

        // Both casts throw if the key is missing or holds another type;
        // ResourceBonusCtl.action_open supplies both keys.
        m_rpb_list = (List <ResourceProductionBreif>) param["resource_production_list"];
        ResourceTypeDetail rtd = (ResourceTypeDetail) param["resource_detail"];
        // The header total comes from the type detail's own Production value, not from a sum over
        // the rows.
        int total = rtd.ResItemBrief.Production;

        m_ui["title_lable"].text = DocmData.GetLabel(21011);
        m_ui["resource_icon"].icon= rtd.ResItemBrief.ResIcon;
        m_ui["resource_name"].text= rtd.ResItemBrief.TableName;
        m_ui["resource_total"].text = DocmData.GetEscLabel(21012, total.ToString());

        list_rbi.SetLayerMaxIdx(m_rpb_list.Count, true, false);
            
        yield break;
    }

    // 關閉介面
    public override IEnumerator view_close(Hashtable param) {
        // Falls back to hiding the root directly when no UIPlayTween was found on it in view_init.
        if (null != m_Tween) {
            m_Tween.Play(false);
        }
        else {
            Util.SetActive(m_trans, false);
        }
        yield break;
    }

    // 設定配置資源版面內容
    private void SetResourceBonusItemValue(Transform trans, int idx) {
        // Each row shows the base icon and name, and that base's productivity formatted through
        // label 21004.
        m_ui[trans]["item_icon"].icon = m_rpb_list[idx].baseIconName;
        m_ui[trans]["item_name_label"].text = DocmData.GetEscLabel(21018, m_rpb_list[idx].baseName);
        m_ui[trans]["item_production_label"].text = DocmData.GetEscLabel(21004, m_rpb_list[idx].productivity.ToString());
    }
}
