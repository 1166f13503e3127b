/// <summary>
/// ディスパッチで使用するマツのステイト
/// </summary>
public enum DispatchMatsuStatus {
	/// <summary>
	/// Values are implicit, 0 to 2 in this order; reordering renumbers them.
	/// </summary>
	Lock,
	Move,
	Wait
}
