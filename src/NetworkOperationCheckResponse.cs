/// <summary>レスポンス確認の結果</summary>
public enum NetworkOperationCheckResponseResult {
	/// <summary>
	/// Values returned by NetworkOperationCheckResponseDelegate; Ok is zero, so a
	/// default-initialized result reads as Ok.
	/// </summary>
	Ok				= 0,	//!< 正常
	Retry			= 1,	//!< リトライ
	Unrecoverable	= 2,	//!< 復帰不能
}

/// <summary>レスポンスを確認して結果を返す</summary>
public delegate NetworkOperationCheckResponseResult NetworkOperationCheckResponseDelegate(NetworkClient.Result result, int httpStatusCode, string error, ResBase res);
