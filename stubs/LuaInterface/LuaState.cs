// Stand-in for LuaInterface's LuaState: one Lua interpreter (NLua's, Lua 5.4); runs script files from Resources/ and hands out global functions and tables.
using System.Text;
using UnityEngine;

namespace LuaInterface {
    public class LuaState {
        readonly NLua.Lua m_lua;

        public LuaState() {
            m_lua = new NLua.Lua();
            m_lua.State.Encoding = Encoding.UTF8;
        }

        // Runs a script by name, as the game names them ("main.lua" and the names set on LuaLoad.Scripts):
        // a text asset of that name under Resources/ (a file "main.lua.txt" or "main.lua.bytes"), else a file
        // at that path. Answers what the chunk returns; a missing file or a Lua error throws NLua's
        // LuaScriptException.
        public object[] DoFile(string fileName) {
            var asset = Resources.Load<TextAsset>(fileName);
            object[] results = asset != null ? m_lua.DoString(asset.text, "@" + fileName) : m_lua.DoFile(fileName);
            return LuaValues.Wrap(results);
        }

        // The global function of that name (a dotted path reaches into tables), or null when there is none.
        // (NLua's own GetFunction answers a dead function for a missing name, so the value is read and checked.)
        public LuaFunction GetFunction(string fullPath) {
            return m_lua[fullPath] is NLua.LuaFunction f ? new LuaFunction(f) : null;
        }

        // The global table of that name (a dotted path reaches into tables), or null when there is none.
        public LuaTable GetTable(string fullPath) {
            return m_lua[fullPath] is NLua.LuaTable t ? new LuaTable(t) : null;
        }
    }
}
