/*
 * Holds the walk screen's zoom slider and forwards back, item and slider events to callbacks
 * assigned by its owner; each handler does nothing while its callback is unset.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class UiHelloWalk : MonoBehaviour
{
	/// <summary>
	/// ズームスライダー
	/// </summary>
	[SerializeField, Tooltip("ズームスライダー")] public Slider ZoomSlider;

	/// <summary>
	/// スライダーのコールバック
	/// </summary>
	public Action<int> onSliderValueChanged;

	/// <summary>戻るボタンコールバック</summary>
	public Action onClickBack;
	public Action onClickItem;

	public void SetSlider(int min, int max, int val)
	{
		// Range is set before value so the slider clamps the value into the new range.
		ZoomSlider.minValue = min;
		ZoomSlider.maxValue = max;
		ZoomSlider.value = val;
	}
	public void SetSliderValue(int val)
	{
		ZoomSlider.value = val;
	}

	//----------------------------------------------
	//戻るボタン.
	//----------------------------------------------
	public void OnClickBack()
	{
		if (onClickBack != null)
		{
			onClickBack();
		}
	}

	public void OnClickItem()
	{
		if (onClickItem != null)
		{
			onClickItem();
		}
	}

	public void OnSliderValueChanged(float val)
	{
		if (onSliderValueChanged != null)
		{
			var intVal = (int)val;
			// Truncates to a whole number before reporting; e.g. a drag to 3.7 moves the slider to
			// 3 and reports 3.
			SetSliderValue(intVal);// ネガティヴなので位置を戻す
			onSliderValueChanged((int)val);
		}
	}
}
