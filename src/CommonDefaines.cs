/// <summary>
/// 共通定義: constants the scripts share. Keys and file names are placeholders; the outside links are pages
/// on API_BASE_URL's host.
/// </summary>
public static class CommonDefaines
{
	/// <summary>フレームレート</summary>
	public const int FPS = 30;

	/// <summary>OS種別 sent to the server (1 = iOS, 2 = Android)</summary>
	public const int OS_CD = 2;

	/// <summary>
	/// APIのベースURL: host and path without the scheme, ending with '/'. NetworkManager puts
	/// "http://" or "https://" in front and the API name after it.
	/// </summary>
	public const string API_BASE_URL = "localhost/";

	/// <summary>アセットバンドルURLのスキーム, put in front of boot/select_server's url_ab</summary>
	public const string ASSET_BUNDLE_URL_PROTOCOL = "http://";

	/// <summary>プレイヤーIDなし</summary>
	public const int INVALID_PLAYER_ID = 0;

	/// <summary>マツの最大ランク</summary>
	public const int MAX_MATSU_RANK = 50;

	/// <summary>緯度1mあたりの度数</summary>
	public const double GPS_LATITUDE_UNIT = 0.0000089832;
	/// <summary>経度1mあたりの度数 (at about 35 degrees north)</summary>
	public const double GPS_LONGITUDE_UNIT = 0.0000109664;

	/// <summary>マツの名前, by MatsuType</summary>
	public static readonly string[] MATSU_NAME_LIST = { "", "おそ松", "カラ松", "チョロ松", "イチ松", "じゅう松", "トド松" };
	/// <summary>マツのリソースコード, by MatsuType</summary>
	public static readonly string[] MATSU_CODE_LIST = { "", "Oso", "Kar", "Cho", "Ich", "Jyu", "Tod" };
	/// <summary>マツのアセットバンドルコード, by MatsuType</summary>
	public static readonly string[] MATSU_LOWER_CODE_LIST = { "", "oso", "kar", "cho", "ich", "jyu", "tod" };

	// アイテムID (the game server stand-in's master data uses the same)
	/// <summary>コイン</summary>
	public const int ITEM_ID_COIN = 1;
	/// <summary>ガチャチケット</summary>
	public const int ITEM_ID_GACHA_TICKET = 2;
	/// <summary>じゃんけんカード: グー</summary>
	public const int ITEM_ID_JCARD_G = 101;
	/// <summary>じゃんけんカード: チョキ</summary>
	public const int ITEM_ID_JCARD_C = 102;
	/// <summary>じゃんけんカード: パー</summary>
	public const int ITEM_ID_JCARD_P = 103;
	/// <summary>トト子カード</summary>
	public const int ITEM_ID_TOTOKO_CARD = 104;
	/// <summary>今川焼き</summary>
	public const int ITEM_ID_IMAGAWAYAKI = 105;
	/// <summary>おでん</summary>
	public const int ITEM_ID_ODEN = 106;
	/// <summary>ケバブ</summary>
	public const int ITEM_ID_KEBAB = 301;
	/// <summary>ハンバーガー</summary>
	public const int ITEM_ID_HAMBURGER = 302;
	/// <summary>第四原子</summary>
	public const int ITEM_ID_EXT_NORMAL_DTX = 403;
	/// <summary>アイテム所持数拡張</summary>
	public const int ITEM_ID_EXT_MAX_ITEM_NUM = 402;
	/// <summary>派遣数拡張</summary>
	public const int ITEM_ID_EXT_DISPATCH_NUM = 401;
	/// <summary>イベントアイテムの最初のID</summary>
	public const int ITEM_ID_EVENT_ITEM_START = 501;
	/// <summary>イベントアイテムの最後のID</summary>
	public const int ITEM_ID_EVENT_ITEM_END = 599;

	/// <summary>散策帰還データの形式のバージョン</summary>
	public const int BATTLE_RETURN_DATA_VERSION = 1;

	// 保存ファイル
	/// <summary>UUID: ファイル名</summary>
	public const string UUID_FILE_NAME = "Uuid";
	/// <summary>UUID: 暗号鍵</summary>
	public const string UUID_CRYPT_KEY = "YOUR_UUID_CRYPT_KEY";
	/// <summary>プレイヤーID: ファイル名</summary>
	public const string PLAYER_ID_FILE_NAME = "PlayerId";
	/// <summary>プレイヤーID: 暗号鍵</summary>
	public const string PLAYER_ID_CRYPT_KEY = "YOUR_PLAYER_ID_CRYPT_KEY";
	/// <summary>オプション設定: ファイル名</summary>
	public const string OPTION_SETTING_DATA_FILE_NAME = "OptionSettingData";
	/// <summary>オプション設定: 暗号鍵</summary>
	public const string OPTION_SETTING_DATA_CRYPT_KEY = "YOUR_OPTION_SETTING_DATA_CRYPT_KEY";
	/// <summary>散策帰還データ: ファイル名</summary>
	public const string BATTLE_RETURN_DATA_FILE_NAME = "BattleReturnData";
	/// <summary>散策帰還データ: 暗号鍵</summary>
	public const string BATTLE_RETURN_DATA_CRYPT_KEY = "YOUR_BATTLE_RETURN_DATA_CRYPT_KEY";
	/// <summary>実況リクエストタイム: ファイル名</summary>
	public const string OPS_REQUEST_TIME_DATA_FILE_NAME = "OpsRequestTimeData";
	/// <summary>実況リクエストタイム: 暗号鍵</summary>
	public const string OPS_REQUEST_TIME_DATA_CRYPT_KEY = "YOUR_OPS_REQUEST_TIME_DATA_CRYPT_KEY";
	/// <summary>実況移動データ: ファイル名</summary>
	public const string OPS_POSITION_DATA_FILE_NAME = "OpsPositionData";
	/// <summary>実況移動データ: 暗号鍵</summary>
	public const string OPS_POSITION_DATA_CRYPT_KEY = "YOUR_OPS_POSITION_DATA_CRYPT_KEY";
	/// <summary>引き継ぎ情報: ファイル名</summary>
	public const string MIGRATION_DATA_FILE_NAME = "MigrationData";
	/// <summary>引き継ぎ情報: 暗号鍵</summary>
	public const string MIGRATION_DATA_CRYPT_KEY = "YOUR_MIGRATION_DATA_CRYPT_KEY";

	// 外部URL
	/// <summary>ヘルプ</summary>
	public const string HELP_URL = "http://" + API_BASE_URL + "help";
	/// <summary>お問い合わせ</summary>
	public const string CONTACT_URL = "http://" + API_BASE_URL + "contact";
	/// <summary>利用規約</summary>
	public const string TERMS_OF_SERVICE_URL = "http://" + API_BASE_URL + "terms";
	/// <summary>特定商取引法に基づく表記</summary>
	public const string TRADING_URL = "http://" + API_BASE_URL + "trading";
	/// <summary>資金決済法に基づく表記</summary>
	public const string FUND_SETTLEMENT_URL = "http://" + API_BASE_URL + "fund_settlement";
	/// <summary>ライセンス</summary>
	public const string LICENSE_URL = "http://" + API_BASE_URL + "license";
	/// <summary>プライバシーポリシー</summary>
	public const string PRIVACY_URL = "http://" + API_BASE_URL + "privacy";
	/// <summary>お知らせ</summary>
	public const string NOTICE_URL = "http://" + API_BASE_URL + "notice";
	/// <summary>イベント</summary>
	public const string EVENT_URL = "http://" + API_BASE_URL + "event";
	/// <summary>引き継ぎについて</summary>
	public const string MIGRATION_ABOUT_URL = "http://" + API_BASE_URL + "migration_about";
	/// <summary>ガチャ詳細, {0} = gacha id</summary>
	public const string GACHA_URL_FORMAT = "http://" + API_BASE_URL + "gacha/{0}";
}
