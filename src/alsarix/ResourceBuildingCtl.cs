/*
 * Controls a resource building's detail window. action_open reads the building position from
 * param, looks up the building at that position and passes on a status (default 0) together with
 * the detail. The detail button republishes the cached detail alone. The production button maps
 * the building index to a resource type and uses city space data to choose which resource-house
 * brief to publish.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// 資源建築物控制
public class ResourceBuildingCtl : BuildingDetailBaseCtl {
    /// <summary>
    /// Both properties are aliases over base-class fields, so values set here are the ones the base
    /// class holds.
    /// </summary>
    int m_land_id { get { return m_building_pos; } set { m_building_pos = value; } }
    BuildingDetail m_building_detail_bri { get { return m_cur_building_detail; } set { m_cur_building_detail = value; } }
    public ResourceBuildingCtl() {
    }

    // 開啟Action
    override public IEnumerator action_open(Hashtable param) {
        yield return StartCoroutine(base.action_open(param));

        // building_pos is required, and the cast throws if it is absent; status below is optional.
        m_land_id = (int) param["building_pos"];
        m_building_detail_bri = BuildingModel.GetBuildingDetailByPos(m_land_id);
        
        int status = 0;
        if (param.ContainsKey("status")) {
            status = (int) param["status"];
        }

        AddParam("status", status);
        AddParam("building_detail", m_building_detail_bri);
    }

    // 關閉Action
    public IEnumerator action_create_building_close_button(Hashtable ht) {
        MsgManager.Broadcast(
          MsgHelper.Action(m_cur_plugin, "action_close"),
          null);
        yield break;
    }
    
    // 開啟資源詳細資訊介面
    IEnumerator action_detail_button(Hashtable ht) {
        // Drops earlier params so that only the building detail is published.
        ClearParam();
        AddParam("building_detail", m_building_detail_bri);
        yield break;
    }

    // 開啟資源加成介面
    IEnumerator action_production_button(Hashtable ht) {
        ClearParam();

        ResourceHouseBrief resourcehouse = new ResourceHouseBrief();

        // Stays -1 when the index matches none of the cases below, and is then passed to the model
        // unchanged.
        int resource_type = -1;
        // Two building indices map to each resource type; for example, both 11 and 120 give type
        // 1.
        switch (m_building_detail_bri.index)
        {
            case 10:
            case 119:
                resource_type = 0;
                break;
            case 11:
            case 120:
                resource_type = 1;
                break;
            case 12:
            case 121:
                resource_type = 2;
                break;
            case 13:
            case 122:
                resource_type = 3;
                break;
            case 14:
            case 123:
                resource_type = 4;
                break;
            case 15:
            case 124:
                resource_type = 5;
                break;
        }

        List <SpaceInfo> space_info_list = CityModel.GetSpaceInfo();
        // Default-constructed so that the status check below still runs when no space's conId
        // matches the position.
        SpaceInfo space_info = new SpaceInfo();
        int land_type = 0;
        
        // land_type counts the spaces whose type equals this building's index; space_info ends as
        // the last space whose conId equals the position.
        foreach (SpaceInfo space in space_info_list) {            
            if (space.type == m_building_detail_bri.index) {
                land_type++;
            }

            if (m_land_id == space.conId) {
                space_info = space;
            }
        }

        // The building-state brief is used only when the matched space has status 2 and level 0
        // and is the only space of this index; for example, two such buildings give land_type 2
        // and take the normal brief.
        if ((space_info.status == 2) && (land_type == 1) && (space_info.level == 0)) {
            resourcehouse = ResourceModel.GetBuildingResourceHouseBrief(resource_type);
        }
        else {
            resourcehouse = ResourceModel.GetResourceHouseBrief(resource_type);
        }
                
        AddParam("resourcehouse", resourcehouse);
        yield break;
    }
}
