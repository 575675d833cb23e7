/*
 * On start, creates a Lua state kept in a static field, runs main.lua and then each path in
 * Scripts in order, and hands the state to LuaWaitSeconds. A test routine times cloning a model
 * from an asset bundle.
 */
using UnityEngine;
using System.Collections;
using LuaInterface;

public class LuaLoad : MonoBehaviour {
    public string[] Scripts;

    public static LuaState lua = null;
    public void Load(LuaState lua)
    {
        // A null state makes Load do nothing.
        if (lua == null)
        {
            return;
        } 
        // main.lua runs before the listed scripts.
        lua.DoFile("main.lua");

        foreach (var file in Scripts)
        {
            lua.DoFile(file);
        }
    }

	void LoadDragonTest () {
		var tth = Util.GetAssetPath() + "/dragon/";
		warn (tth);
		var bytes = Util.LoadAssetBundle (tth,"dragon_model.assetbundle");
		Debuger.Log ("!!!!!!");
		var Asset = AssetBundle.CreateFromMemoryImmediate (bytes);
		if (Asset == null) {
			warn ("asset null");
			return;
		}

	
		var res = Asset.Load ("dragon_model") as GameObject;
		var starttime = Time.realtimeSinceStartup;
		// Logs the seconds spent making 1000 clones.
		for (int i=0;i<1000;i++) {
			var clone = GameObject.Instantiate(res) as GameObject;
			clone.transform.localPosition = new Vector3 (0,0,1);
		}
		warn (Time.realtimeSinceStartup - starttime);
	}

    void warn(object oo) {
        Debuger.Log(oo);
    }
    void Start()
    {
		lua = new LuaState ();

        Load(lua);
        LuaWaitSeconds.Init(lua);
    }
    void TestFunc(Hashtable oo) { 
    }

    void GetNumList() {
    }
}
