using UnityEngine.UI;

/// <summary>
/// スクロールビュー
/// The profile's list view; rows are added under its content.
/// </summary>
public class CustomScrollView : ScrollRect
{
}
