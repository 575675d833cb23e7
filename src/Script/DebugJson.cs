using System.IO;

// A request whose answer file <protocol_id>.json lies in Util.GetProtocolPath() is answered from that file.
public class DebugJson
{
    public static bool LoadLocalJson(int protocol_id)
    {
        return File.Exists(Util.GetProtocolPath() + protocol_id + ".json");
    }
}
