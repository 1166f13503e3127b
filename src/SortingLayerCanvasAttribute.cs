using UnityEngine;

/// <summary>
/// ソーティングレイヤー対応Canvasアトリビュート.
/// </summary>
internal class SortingLayerCanvasAttribute : PropertyAttribute { }
