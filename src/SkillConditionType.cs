/// <summary>
/// 技の発動条件種別
/// </summary>
public enum SkillConditionType {
	/// <summary>
	/// The ten-thousands digit groups conditions: 1 dispatch, 2 player position, 3 battle cards.
	/// </summary>
	DispatchMatsuNum		= 10000,	// 数値指定のディスパッチ
	PlayerPositionIn	= 20000,	// プレイヤー入っているか
	PlayerPositionOut	= 20001,	// プレイヤー外にいるか
	BattleCardMore		= 30000,
	BattleCardLess		= 30001,
}
