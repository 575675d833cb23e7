using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;
using DG.Tweening.Core.Enums;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Options;

/// <summary>
/// A zeroed Server has status 0, which reads as SERVER_STATUS.LOW, and null strings.
/// </summary>
public struct Server {
    //server id
    public int id;
    //server name
    public string name;
    //server short name
    public string server_name;
    //Is hot or not
    public bool is_hot;
    //Is recommend
    public bool is_recommend;
    //Open time
    public long open_timestamp;
    // server status, according to SERVER_STATUS
    public int status;
    // is old server
    public bool is_old_version;
    // flags of the server list entry "s":[sid,gss,name,ip,goi,gnf,gef,gbp,mo], as SvrModel reads them
    public double goi;
    public int mo;
    public bool gnf;
    public bool gef;
    /// <summary>
    /// isMo and mo are separate fields; setting one does not change the other.
    /// </summary>
    public bool isMo;
}
