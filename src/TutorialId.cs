/// <summary>
/// The tutorial ids that player/get_status reports as seen (TutorialData.tutorial_id); the same
/// numbers as TutorialType.
/// </summary>
public static class TutorialId
{
	/// <summary>初回プレイ(OPS)</summary>
	public const int Ops_First = (int)TutorialType.Ops;
	/// <summary>バトル終了後(OPS)</summary>
	public const int Ops_BattleEnd = (int)TutorialType.Ops_BattleEnd;
}
