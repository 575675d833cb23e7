/*
 * Controls the settings window by filling view parameters through ClearParam and AddParam. Opening
 * the window and the general button publish the music and sound flags from config and the version.
 * Each toggle flips one flag through SettingModel and publishes the new value. The two support
 * buttons build a mailto URL that carries the player's name, base, coordinate id and account ids,
 * then hand it to the platform.
 */
using System.Collections;
using System;
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;

public class SettingCtl : WindowBaseCtl
{
	public override IEnumerator action_open(Hashtable param)
	{
		// The base open runs to completion first. The params are then cleared, so only the values
		// added here reach the view.
		yield return StartCoroutine(base.action_open(param));

		ClearParam();

		bool music = ConfigUtil.GetBoolField(ConfigType.MUSIC);
		bool sound = ConfigUtil.GetBoolField(ConfigType.SOUND);
		// Appending string.Empty turns the version into a string, the same result as ToString in
		// action_general_btn.
		string version = Const.version + string.Empty;

		AddParam("music_turn_on", music);
		AddParam("sound_turn_on", sound);
		AddParam("version", version);

		yield return false;
	}

	public override IEnumerator action_close(Hashtable param)
	{
		yield return false;
	}

	public IEnumerator action_close_btn(Hashtable t)
	{
		MsgManager.Broadcast(MsgHelper.Action("Setting", "action_close"), new Hashtable());
		yield return false;
	}

	public IEnumerator action_general_btn(Hashtable t)
	{
		ClearParam();

		bool music = ConfigUtil.GetBoolField(ConfigType.MUSIC);
		bool sound = ConfigUtil.GetBoolField(ConfigType.SOUND);
		string version = Const.version.ToString();

		AddParam("music_turn_on", music);
		AddParam("sound_turn_on", sound);
		AddParam("version", version);

		yield return false;
	}

	public IEnumerator action_play_help_btn(Hashtable t)
	{
		ClearParam();

		int helpId = 203;
		HelpInfo info = HelpInfoModel.GetHelpInfo(helpId);
		AddParam("help_info", info);
		yield return false;
	}

	public IEnumerator action_sound_info_btn(Hashtable t)
	{
		ClearParam();
		bool sound_turn_on = ConfigUtil.GetBoolField(ConfigType.SOUND);
		Debuger.LogWarning("sound: " + sound_turn_on);
		// The flag is read from config, inverted, saved, then published. If config reads true,
		// false is stored and sent.
		sound_turn_on = !sound_turn_on;
		SettingModel.SwitchSound(sound_turn_on);
		AddParam("sound_turn_on", sound_turn_on);
		TipModel.AddTips(null);
		yield return false;
	}

	public IEnumerator action_music_info_btn(Hashtable t)
	{
		ClearParam();
		bool music_turn_on = ConfigUtil.GetBoolField(ConfigType.MUSIC);
		Debuger.LogWarning("music: " + music_turn_on);
		music_turn_on = !music_turn_on;
		SettingModel.SwitchMusic(music_turn_on);
		AddParam("music_turn_on", music_turn_on);
		TipModel.AddTips(null);
		yield return false;
	}

	public IEnumerator action_email_btn(Hashtable t)
	{
		string address = DocmData.GetSupportMailAddress(UserData.GetServerId());
		HelpItem title = DocmData.GetSupportMailInfo();
		// The body holds three blank lines, then the identity line, then the entry's answer text.
		// EscapeUriString percent-encodes the spaces and newlines before OpenURL is called.
		string mail = "mailto:" + address + "?&subject=" ;
		mail += title.question + "&body=";
		BaseBasic baseBas = UserData.GetCurrentBaseBasic(0);
		mail += "\n\n\nfrom:" + UserData.GetUserName() + "    (" + baseBas.Name + ")    CID:" + DataUtil.CoordToId(baseBas.Pos);
		mail += ", SID:" + UserData.GetServerId() + ", UID:" + UserData.GetUserId() + ", GID:" + CGameCenter.GetLocalUser() + "\n";
		mail += title.answer;

		Application.OpenURL(Uri.EscapeUriString(mail));
		yield return false;
	}

	public IEnumerator action_iap_support_btn(Hashtable t)
	{
		string address = DocmData.GetChargeMailAddress(UserData.GetServerId());
		HelpItem title = DocmData.GetChargeMailInfo();
		// This mail uses the base at Const.ONLINE_BASE_INDEX, not index 0, and appends the recent
		// local purchase text after the answer.
		BaseBasic baseBas = UserData.GetCurrentBaseBasic(Const.ONLINE_BASE_INDEX);
		
		string mail = "mailto:" + address + "?&subject=" + title.question + "&body=";
		mail += UserData.GetUserName() + "    (" + baseBas.Name + ")    CID:" + DataUtil.CoordToId(baseBas.Pos);
		mail += ", SID:" + UserData.GetServerId() + ", UID:" + UserData.GetUserId();
		mail += ", GID:" + CGameCenter.GetLocalUser() + "\n";
		mail += title.answer + "\n";
		mail += IapPurchase.GetRecentLocalIap();

		Application.OpenURL(Uri.EscapeUriString(mail));
		yield return false;
	}
}
