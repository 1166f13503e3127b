public enum JiisikiType
{
	/// <summary>
	/// Starts at 1, so the default value matches neither Remote nor Local.
	/// </summary>
	Remote		= 1,	//!< リモートジイシキ
	Local		= 2,	//!< ローカルジイシキ
}
