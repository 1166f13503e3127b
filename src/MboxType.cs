/// <summary>Mbox種別</summary>
public enum MboxType {
	/// <summary>
	/// Starts at 1; zero is not a defined box type here.
	/// </summary>
	Fast			= 1,	//!< 速報
	FastSpecial		= 2,	//!< マツBOX
	AdMovie			= 3,	//!< 広告動画
	Dtx				= 4,	//!< Dtx
}
