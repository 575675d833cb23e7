/*
 * Loads Config/loading_english from Resources as JSON and returns a random string from its data
 * array.
 */
using System;

using UnityEngine;

public class LoginModel : MonoBehaviour
{
    //从文件夹里面获取游戏加载 界面里的随机加载图片文字 描述 
    static public JSONObject GetLoginLoadingJson()
    {
        TextAsset texts = (TextAsset)Resources.Load("Config/loading_english");
        JSONObject jsonData = new JSONObject(texts.text);
        if (jsonData == null)
        {
            Debug.LogError("loading_english ERROR!");
            return null;
        }
        return jsonData;
    }

    static public string GetRandomLoginLoadingDesc()
    {
        JSONObject jsonData = GetLoginLoadingJson();
        if (JSONObject.IsValid(jsonData) && jsonData.HasField("data"))
        {
            JSONObject data = jsonData["data"];
            int count = data.list.Count;
            // Random.Range with int arguments excludes its upper bound, so the index falls within
            // 0 to count-1.
            int randomIndex = UnityEngine.Random.Range(0, count);
            return data[randomIndex].str;
        }
        return null;
    }
}
