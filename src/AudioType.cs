/// <summary>サウンド種別</summary>
public enum AudioType {
	/// <summary>BGM</summary>
	BGM,
	/// <summary>SE</summary>
	SE
}
