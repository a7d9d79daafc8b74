using System;

/// <summary>
/// Saved settings: the graphics choice and whether the first talk was shown.
/// </summary>
[Serializable]
public class GameData2
{
	// 0 normal (antialiasing on), 1 light.
	public int GameLightweightLv = 0;
	public bool InitialTalkFlag = false;
}
