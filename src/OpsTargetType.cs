/// <summary>OPS・ターゲット種別</summary>
public enum OpsTargetType {
	/// <summary>
	/// Matsu is 1 and Mbox continues as 2.
	/// </summary>
	Matsu	= 1,	//!< マツ
	Mbox			//!< マツBOX
}
