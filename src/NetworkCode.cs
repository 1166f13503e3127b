/// <summary>
/// Holds named integer codes for API-level error conditions, each described by its trailing
/// comment. The groups cover version and maintenance, receipts, items and battles, jiisiki posting,
/// and account transfer and user lookup. These codes are separate from the HTTP status that
/// NetworkClient parses. They are static readonly fields rather than const, so they cannot serve as
/// switch case labels; compare them with if statements instead.
/// </summary>
public static class NetworkCode 
{
	public static readonly int API_CODE_VERSION						= 711;	// バージョンエラー

	public static readonly int API_CODE_MAINTENANCE					= 800;	// メンテナンス中

	public static readonly int API_CODE_RECEIPT_ALREADY_USED		= 903;	// レシートは処理済みです

	public static readonly int API_CODE_PRESENT_NOT_FOUND_EXPIRED	= 912;	// プレゼントは見つからないか受け取り期限が過ぎています
	public static readonly int API_CODE_NOT_ENOUGH_COIN				= 923;	// コインが足りない
	public static readonly int API_CODE_NOT_ENOUGH_GACHA_TICKET		= 924;	// ガチャ券が足りない
	public static readonly int API_CODE_SKILL_ALREADY_ACTIVATED		= 926;	// スキルはすでに発動しています
	public static readonly int API_CODE_NOT_FOUND_BATTLE_ID			= 933;	// 戦闘IDが見つからない
	
	public static readonly int API_CODE_JIISIKI_ALREADY_EXISTS		= 943;	// 同じ名前のじーしきがすでに投稿されています
	public static readonly int API_CODE_INCLUDE_NG_WORD				= 944;	// NGワードを含んでいます
	public static readonly int API_CODE_TOO_MANY_JIISIKI			= 945;	// じーしきが上限に達しています

	public static readonly int API_CODE_WRONG_OS					= 981;	// 異なるOSからアクセスされました
	public static readonly int API_CODE_WRONG_ID					= 982;	// ユーザIDが異なっています
	public static readonly int API_CODE_HIKITSUGI_NOT_FOUND			= 983;	// 引き継ぎブロックが見つかりません
	public static readonly int API_CODE_USER_NOT_FOUND				= 984;	// ユーザーが見つかりません
	public static readonly int API_CODE_OLD_PLAYER_NOT_FOUND		= 985;	// 対象ユーザーが見つかりません(やめたいヘルパー)
	public static readonly int API_CODE_USER_NOT_FOUND_UUID			= 986;	// 対象UUIDのユーザーが見つかりません

}
