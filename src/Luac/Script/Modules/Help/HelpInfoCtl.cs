/*
 * Builds the help window's parameters: action_open publishes a status and, for status 1, the help
 * entry looked up by help_id, or for status 2 a caller-supplied title plus content wrapped as a
 * single question. The close button broadcasts this plugin's action_close message.
 */
using System.Collections;

public class HelpInfoCtl : WindowBaseCtl
{
    public HelpInfoCtl()
    {
    }

    public override IEnumerator action_open(Hashtable param)
    {
        yield return StartCoroutine(base.action_open(param));

        int status = 1;
        if (param.ContainsKey("status"))
        {
            status = (int)param["status"];
        }
        // A missing status key means the normal page (1); any value other than 1 or 2 publishes
        // only the status.
        AddParam("status", status);

        //普通帮助页面
        if (status == 1)
        {
            int help_id = (int)param["help_id"];
            HelpInfo help_info = HelpInfoModel.GetHelpInfo(help_id);
            AddParam("help_info", help_info);
        }
        //活动帮助页面
        else if (status == 2)
        {
            AddParam("title", param["title"]);
            HelpItem help_item = new HelpItem();
            help_item.question = (string)param["content"];
            help_item.answer = string.Empty;
            AddParam("help_item", help_item);
        }

        yield return false;
    }

    public IEnumerator action_close_btn(Hashtable param)
    {
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), null);

        yield return false;
    }
}
