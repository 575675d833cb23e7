using UnityEngine;
using System.Collections;

/// <summary>
/// 登录界面.
/// </summary>
public class LoginView : WindowBaseView
{	
	private UIPlayTween m_tween;
    /// <summary>
    /// Set by preview_open and read on every SetProgress tick, which casts keys "progress",
    /// "max_progress", "step" and "net", plus "seq_num" or "rate", so a missing key or wrong type
    /// throws.
    /// </summary>
    private Hashtable m_options;
    private float m_timer;

	public LoginView()
	{
	}

	public override void view_init(Hashtable evt)
	{
		uit.Prepare(new string[]{"loading_progress"});
		uit["loading_progress"].sliderValue = 0.0f;
        uit["login_bg_sp"].icon = "200-0";
        uit["login_logo_sp"].icon = "201-0";
        uit["login_logo_sp"].MakePixelPerfect();
        uit["login_logo_sp"].tex_size_float = 0.8f;

        string loading_desc = LoginModel.GetRandomLoginLoadingDesc();
        if (loading_desc == null)
        {
            loading_desc = "Loading ";
            // The remainder lies in [0, 4), giving zero to three dots; at 2.5 seconds the loop
            // runs for i = 1 and 2, adding two.
            for (int i = 1; i < Time.realtimeSinceStartup % 4; ++i)
            {
                loading_desc += ".";
            }
        }
        uit["lb_root"]["loading_lb"].text = loading_desc;
		view_open_frame_num = 90;
	}

    public void preview_open(Hashtable evt)
    {
        m_options = evt;
        Util.SetActive(m_trans, true);
        // Cancelling first keeps repeated opens from stacking several SetProgress timers.
        CancelInvoke("SetProgress");
        m_timer = Time.realtimeSinceStartup;
        InvokeRepeating("SetProgress", 0.01f, 0.1f);
    }

	public override IEnumerator view_open(Hashtable options)
	{
        // Once the view is open the simulated progress timer stops.
        CancelInvoke("SetProgress");
        yield return false;
	}

    public override IEnumerator view_close(Hashtable options)
    {
        Util.SetActive(m_trans, false);
        CancelInvoke("SetProgress");
        yield return false;
    }

    private void SetProgress()
    {
        float progress = (float)m_options["progress"];
        float max_progress = (float)m_options["max_progress"];
        int step = (int)m_options["step"];
        bool net = (bool)m_options["net"];
        if (net)
        {
            int seq_num = (int)m_options["seq_num"];
            // Network progress is scaled by step; 0.5 with step 4 adds 0.125.
            progress += NetProtocol.GetProgress(seq_num) * 1f / step;
        }
        else
        {
            float rate = (float)m_options["rate"];
            // Time-based progress grows from preview_open's timestamp; rate 0.1 after 3 seconds
            // adds 0.3.
            progress += rate * (Time.realtimeSinceStartup - m_timer);
        }
        progress = Mathf.Min(progress, max_progress);

        float local_progress = uit["loading_progress"].sliderValue;
        // The slider only moves forward, never back.
        if (local_progress < progress) uit["loading_progress"].sliderValue = progress;
        else progress = local_progress;
    }
}
