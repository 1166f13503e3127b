using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 画像のタッチ操作
/// Dragging the touch area moves this object; pinching with two fingers scales it.
/// </summary>
public class ImageTouchControl : MonoBehaviour
{

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="touchArea">ドラッグを受け付けるオブジェクト</param>
	public void Initialize(GameObject touchArea)
	{
		EventTrigger trigger = touchArea.GetComponent<EventTrigger>();
		if (trigger == null)
		{
			trigger = touchArea.AddComponent<EventTrigger>();
		}
		EventTrigger.Entry entry = new EventTrigger.Entry();
		entry.eventID = EventTriggerType.Drag;
		entry.callback.AddListener((data) => { OnDrag((PointerEventData)data); });
		trigger.triggers.Add(entry);
	}

	/// <summary>ドラッグ ※ピンチ中は移動しない</summary>
	private void OnDrag(PointerEventData data)
	{
		if (Input.touchCount >= 2)
		{
			return;
		}

		// The pointer's previous and current screen points are taken into the parent's plane, so
		// the object follows the finger whatever the canvas scale.
		RectTransform parent = (RectTransform)transform.parent;
		Vector2 prevPos;
		Vector2 nowPos;
		RectTransformUtility.ScreenPointToLocalPointInRectangle(parent, data.position - data.delta, data.pressEventCamera, out prevPos);
		RectTransformUtility.ScreenPointToLocalPointInRectangle(parent, data.position, data.pressEventCamera, out nowPos);
		transform.localPosition += (Vector3)(nowPos - prevPos);
	}

	/// <summary>ピンチで拡大縮小</summary>
	private void Update()
	{
		if (Input.touchCount != 2)
		{
			return;
		}

		Touch touch0 = Input.GetTouch(0);
		Touch touch1 = Input.GetTouch(1);
		float prevDist = Vector2.Distance(touch0.position - touch0.deltaPosition, touch1.position - touch1.deltaPosition);
		float nowDist = Vector2.Distance(touch0.position, touch1.position);
		if (prevDist <= 0.0f)
		{
			return;
		}
		transform.localScale *= nowDist / prevDist;
	}
}
