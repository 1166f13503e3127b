// Stands in for TextMesh Pro's TMP_FontAsset (a font asset); src/TMPro names it in TMP_FontWeights.
using UnityEngine;

namespace TMPro
{
	/// <summary>
	/// A TextMesh Pro font asset.
	/// </summary>
	public class TMP_FontAsset : ScriptableObject
	{
	}
}
