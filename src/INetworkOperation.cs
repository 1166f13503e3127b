using UnityEngine;
using System.Collections;

/// <summary>
/// Extends IEnumerator so an operation can be yielded from a coroutine.
/// </summary>
public interface INetworkOperation : IEnumerator
{
	ResBase	response { get; }					//!< async のレスポンス
	bool	isValidResponse { get; }			//!< async の処理結果の response の有効性
	bool	isDisposed { get; }					//!< async は Dispose されているかどうか
	bool	Update();							//!< async の状態を更新する
	void	Dispose();							//!< async に対する全てのプロセスを中断する
	void	Notice();							//!< async にリトライしたことを通知する
	bool	IsDone();							//!< async が終了しているかどうか
}
