/// <summary>OPSマツ・ターゲット種別</summary>
public enum OpsMatsuTargetType {
	/// <summary>
	/// OPS is pinned to 1, and Hellowalk and Jiisiki follow as 2 and 3.
	/// </summary>
	OPS			= 1,	//!< OPS
	Hellowalk,			//!< HelloWark
	Jiisiki,			//!< ジイシキ
}
