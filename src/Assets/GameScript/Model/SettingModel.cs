/*
 * Stores the music or sound switch in the config, then broadcasts the new state as turn_on under
 * the music channel so listeners update after the value is saved.
 */
using System;
using System.Collections;
using UnityEngine;
public class SettingModel
{
	public SettingModel ()
	{
	}
	
	public static void SwitchMusic (bool isOn)
	{
		ConfigUtil.ModifyField (ConfigType.MUSIC, new JSONObject (isOn));
		
		Hashtable args = new Hashtable ();
		args.Add ("turn_on", isOn);
		MsgManager.Broadcast (MsgHelper.Action ("music", "action_background_switch_update"), args);
	}
	
	public static void SwitchSound (bool turnOn)
	{
		ConfigUtil.ModifyField (ConfigType.SOUND, new JSONObject (turnOn));
		
		Hashtable args = new Hashtable ();
		args.Add ("turn_on", turnOn);
		MsgManager.Broadcast (MsgHelper.Action ("music", "action_sound_switch_update"), args);
	}
}
