/*
 * Lists in-app purchase offers for the UI. GetIapBriefList reads the current platform's iap
 * section of the operations data, keeps keys whose value is 1, builds each one through GetIapBrief
 * and orders them by gem count ascending. Gems and names come from the store product list, so
 * while that list is not valid every offer shows 0 gems and an empty name.
 */
using System.Collections.Generic;

public class IapBrief
{
    public string id;
    public string name;
    public float bonus;
    public string icon;
    public int gems;

    public bool isBest;
    public bool isFirst;
    public bool isRecom;

    /// <summary>
    /// All three flags start false and are set only by GetIapBrief.
    /// </summary>
    public IapBrief()
    {
        this.isBest = false;
        this.isFirst = false;
        this.isRecom = false;
    }
}

public class IapModel
{
    public static List<IapBrief> GetIapBriefList()
    {
        List<IapBrief> list = new List<IapBrief>();

        JSONObject jsonData = OpData.GetIapData();
        string os = Const.OS_NAME;
        if (JSONObject.IsValid(jsonData) && jsonData.HasField(os))
        {
            jsonData = jsonData[os]["iap"];

            for (int i = 0; i < jsonData.keys.Count; i++)
            {
                // i counts every key, disabled ones included, so the icon index is the key's
                // position in the section.
                if (jsonData[jsonData.keys[i]].number == 1L)
                {
                    IapBrief brief = GetIapBrief(jsonData.keys[i], i);
                    list.Add(brief);
                }
            }
        }

        list.Sort(delegate (IapBrief ib1, IapBrief ib2)
        {
            return ib1.gems.CompareTo(ib2.gems);
        }
        );

        return list;
    }

    public static IapBrief GetIapBrief(string id, int index)
    {
        IapBrief brief = new IapBrief();
        brief.id = id;

        int baseGems = 0;
        if (IapUtil.IsProductListValide())
        {
            brief.gems = IapUtil.GetGemByProductId(brief.id);
            brief.name = IapUtil.GetProductById(brief.id).ProductShortDesc;
            baseGems = IapUtil.GetBaseFreeByGems(brief.gems);
        }
        else
        {
            brief.gems = 0;
            brief.name = string.Empty;
            baseGems = 0;
        }
        // Integer arithmetic happens before the float assignment: 600 gems with a base of 100 give
        // 100*100/500 = 20, and 400 with 100 give 33, not 33.3. Equal values give 0.
        brief.bonus = brief.gems - baseGems != 0 ? baseGems * 100 / (brief.gems - baseGems) : 0;
        brief.icon = DataUtil.GetIconName(ICON_TYPE.IAP_TITLE, index);

        // Flags match exact gem amounts, so a product with any other gem count gets none.
        brief.isFirst = brief.gems == 16000 ? true : false;
        brief.isBest = brief.gems == 2400 ? true : false;
        brief.isRecom = brief.gems == 500 ? true : false;

        return brief;
	}
}
