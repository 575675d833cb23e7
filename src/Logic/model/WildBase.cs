using System.Collections.Generic;

/// <summary>
/// 地块探索之后的信息 (wild_json): 基础时间, 奖励, buff 和 UI 文字
/// </summary>
public struct WildBase
{
    public int base_id;
    public int final_time;
    public int start_time;
    public int open_time;
    public List<Reward> reward;
    public List<BuffInfo> buffs;
    public int final_cd_time;
    public int start_cd_time;
    public int bstate;
    public int buff_state;
    public string wild_caption;
    public string wild_title;
}
