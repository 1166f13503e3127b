/// <summary>Dtxの種別</summary>
public enum DtxType {
	/// <summary>
	/// Original is 0 and MassProduction 1, by declaration order.
	/// </summary>
	Original,		//!< オリジナル
	MassProduction,	//!< 量産型
}
