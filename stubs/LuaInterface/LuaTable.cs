// Stand-in for LuaInterface's LuaTable: a Lua table held by C#, read by key.
namespace LuaInterface {
    public class LuaTable {
        readonly NLua.LuaTable m_table;

        internal LuaTable(NLua.LuaTable table) {
            m_table = table;
        }

        internal NLua.LuaTable Inner {
            get { return m_table; }
        }

        // The value under that key, or null; a function comes back as a LuaFunction, a table as a LuaTable.
        public object this[string field] {
            // Get only here; LuaInterface's indexer can also set a field.
            get { return LuaValues.Wrap(m_table[field]); }
        }
    }
}
