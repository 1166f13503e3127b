// Stands in for the unity-webview plug-in (WebViewObject, a native web view): nothing is shown;
// the URL loaded, the margins and the visibility are recorded.
using System;
using UnityEngine;

/// <summary>
/// Records what the scripts ask of the web view and shows nothing.
/// </summary>
public class WebViewObject : MonoBehaviour
{
	/// <summary>
	/// The last URL loaded, or null.
	/// </summary>
	public string url { get; private set; }

	/// <summary>
	/// The last margins set: left, top, right, bottom.
	/// </summary>
	public int[] margins { get; private set; }

	/// <summary>
	/// Whether the view was last set visible.
	/// </summary>
	public bool visibility { get; private set; }

	/// <summary>
	/// Sets nothing up: no page ever calls back.
	/// </summary>
	public void Init(Action<string> cb, bool transparent)
	{
	}

	/// <summary>
	/// Records the URL.
	/// </summary>
	public void LoadURL(string url)
	{
		this.url = url;
		Debug.Log("WebViewObject.LoadURL: " + url);
	}

	/// <summary>
	/// Runs nothing: there is no page.
	/// </summary>
	public void EvaluateJS(string js)
	{
	}

	/// <summary>
	/// Records the margins.
	/// </summary>
	public void SetMargins(int left, int top, int right, int bottom)
	{
		margins = new int[] { left, top, right, bottom };
	}

	/// <summary>
	/// Records the visibility.
	/// </summary>
	public void SetVisibility(bool v)
	{
		visibility = v;
	}
}
