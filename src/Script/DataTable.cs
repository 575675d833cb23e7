// One named table of data: a server answer's part (svr_*, res_header) or a config (op_*).
public class DataTable
{
    public JSONObject json;
    public byte[] bs;
    // Rises each time the table is set, so that readers see when it changed.
    public long updateTime;

    public long server_time
    {
        get { return json.HasField("server_time") ? json["server_time"].longNumber : 0; }
    }
}
