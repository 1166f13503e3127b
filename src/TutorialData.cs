using System;

/// <summary>
/// player/get_status: one tutorial seen.
/// </summary>
[Serializable]
public class TutorialData
{
	/// <summary>チュートリアルID</summary>
	public int tutorial_id;
	/// <summary>進行済み</summary>
	public bool pregress;
}
