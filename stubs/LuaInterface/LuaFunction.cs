// Stand-in for LuaInterface's LuaFunction: a Lua function held by C#, called with C# values.
namespace LuaInterface {
    public class LuaFunction {
        readonly NLua.LuaFunction m_function;

        internal LuaFunction(NLua.LuaFunction function) {
            m_function = function;
        }

        internal NLua.LuaFunction Inner {
            get { return m_function; }
        }

        // Calls the function; answers what it returns (numbers come back as double or long, Lua functions and
        // tables as LuaFunction and LuaTable). A Lua error throws NLua's LuaScriptException.
        public object[] Call(params object[] args) {
            return LuaValues.Wrap(m_function.Call(LuaValues.Unwrap(args)));
        }
    }
}
