// What a Lua listener answers to MsgManager.BroadcastWithReturn.
public class LuaReturn
{
    public bool IsOK;
    public object retVal;
}
