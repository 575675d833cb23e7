using System.Collections;
using System.Text;
using UnityEngine;

public class MdNetParam : NetParam {
    public MdNetParam(string _host, string _file, int cmd = 0,
        bool flash = false, bool iscache = false) {
        Init(_host, _file, cmd, flash, iscache);
    }
    private bool needEncrypt = true;
    public int src_pagekey = 0;
    private string http_encrypt_prefix = "request";
    private static StringBuilder baseUrlBuilder = new StringBuilder(Const.ERROR_LENGTH);
    private static StringBuilder finalUrlBuilder = new StringBuilder(Const.ERROR_LENGTH);
    private static StringBuilder encryptUrlBuilder = new StringBuilder(Const.ERROR_LENGTH * 4);
    public override string ToUrl() {
        if (method == string.Empty) {
            Debuger.LogError("[MdNetParam error]: host empty.");
            return string.Empty;
        }
        baseUrlBuilder.Length = 0;
        baseUrlBuilder.Append(method);
        if (baseUrlBuilder[baseUrlBuilder.Length - 1] != '?') {
            baseUrlBuilder.Append('?');
        }
        if (!string.IsNullOrEmpty(http_encrypt_prefix)) {
            baseUrlBuilder.Append(http_encrypt_prefix);
            baseUrlBuilder.Append('=');
        }
        finalUrlBuilder.Length = 0;
        AddBaseParam(finalUrlBuilder);
        encryptUrlBuilder.Length = 0;
        foreach (DictionaryEntry element in path_param) {
            finalUrlBuilder.Append('&');
            finalUrlBuilder.Append(element.Key);
            finalUrlBuilder.Append('=');
            finalUrlBuilder.Append(WWW.EscapeURL(element.Value.ToString()));
        }
        if (Const.IS_ENCRYPT && needEncrypt) {
            Debuger.LogWarning("[MdNetParam ToUrl]: \n" + finalUrlBuilder.ToString());
            Debuger.LogWarning("[MdNetParam ToUrl]: \n" + finalUrlBuilder.ToString());
            ExternalLib.EncryptUrl(finalUrlBuilder, encryptUrlBuilder, 4 * Const.ERROR_LENGTH);
        } else {
            encryptUrlBuilder.Append(finalUrlBuilder);
        }
        baseUrlBuilder.Append(encryptUrlBuilder);
        return baseUrlBuilder.ToString();
    }
    public void SetNeedEncryp(bool e) {
        needEncrypt = e;
    }
    public void SetEncrypPrefix(string e) {
        this.http_encrypt_prefix = e;
    }
    public void AddBaseParam(StringBuilder urlBuilder) {
        urlBuilder.Append("lrct=");
        urlBuilder.Append(10);
        urlBuilder.Append("&reqno=");
        urlBuilder.Append(session_id);
        urlBuilder.Append("&time=");
        urlBuilder.Append(TimerManager.GameTime());
        urlBuilder.Append("&vs=");
        urlBuilder.Append(Const.version.ToString("0.0"));
        urlBuilder.Append("&sy=");
        urlBuilder.Append(Util.GetOS());
        urlBuilder.Append("&dt=");
        urlBuilder.Append(Util.GetDevice());
        urlBuilder.Append("&did=");
        urlBuilder.Append(Util.GetDeviceId());
        urlBuilder.Append("&pid=");
        urlBuilder.Append(Const.PAY_CHANNEL_ID);
        urlBuilder.Append("&lg=");
        urlBuilder.Append(is_login);
        urlBuilder.Append("&idfa=");
        urlBuilder.Append(Util.GetAdvertiseId());
        urlBuilder.Append("&sid=");
        urlBuilder.Append(UserData.GetServerId());
        urlBuilder.Append("&uid=");
        urlBuilder.Append(UserData.GetUserId());
        if (Const.div_gamecenter)
        {
            urlBuilder.Append("&gid=");
            urlBuilder.Append(CGameCenter.GetLocalUser());
        }
        urlBuilder.Append("&cidx=");
        urlBuilder.Append(CityModel.CurrentBase());
        urlBuilder.Append("&aid=");
        urlBuilder.Append(UserData.GetAllianceId());
        urlBuilder.Append("&sn=");
        urlBuilder.Append(session_id);
        urlBuilder.Append("&pg=");
        urlBuilder.Append(src_pagekey);
        urlBuilder.Append("&pp=");
        urlBuilder.Append(Const.promoter_code);
        urlBuilder.Append("&mid=");
        urlBuilder.Append(MailModel.GetMaxMailId(is_login));
        urlBuilder.Append("&rid=");
        urlBuilder.Append(ReportModel.GetMaxReportId(is_login));
        urlBuilder.Append("&lang=");
        urlBuilder.Append("0");
        urlBuilder.Append("&npc=");
        urlBuilder.Append("0");
        urlBuilder.Append("&sbox=");
        urlBuilder.Append(0);
        urlBuilder.Append("&command=");
        urlBuilder.Append(param_data);
        urlBuilder.Append("&platform=");
#if UNITY_ANDROID
        urlBuilder.Append("Android");
#else
       urlBuilder.Append("IPhonePlayer");
#endif
    }
    public int type;    //排行请求的类别
}
