// Stand-in for LuaInterface's value passing: NLua's function and table objects become this library's LuaFunction and LuaTable, and back.
namespace LuaInterface {
    static class LuaValues {
        public static object Wrap(object value) {
            if (value is NLua.LuaFunction f) return new LuaFunction(f);
            if (value is NLua.LuaTable t) return new LuaTable(t);
            return value;
        }

        public static object[] Wrap(object[] values) {
            if (values == null) return null;
            var result = new object[values.Length];
            for (int i = 0; i < values.Length; i++) result[i] = Wrap(values[i]);
            return result;
        }

        public static object[] Unwrap(object[] values) {
            if (values == null) return new object[0];
            var result = new object[values.Length];
            for (int i = 0; i < values.Length; i++) {
                object v = values[i];
                if (v is LuaFunction f) v = f.Inner;
                else if (v is LuaTable t) v = t.Inner;
                result[i] = v;
            }
            return result;
        }
    }
}
