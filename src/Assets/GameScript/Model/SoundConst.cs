using UnityEngine;

/// <summary>
/// Sounds a request names for the game to play on its answer (an Enum_Music value).
/// </summary>
public class SoundConst
{
	public const int SOUND_UI_NORMAL = (int)Enum_Music.a_normal_click;
}
