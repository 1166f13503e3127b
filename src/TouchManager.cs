/*
 * Turns raw pointer input into a per-frame tap result for map objects. UpdateInput, which must be
 * driven each frame from outside, tracks a press from mouse-down to mouse-up and counts it as a
 * tap only if the camera barely rotated and no second finger joined. A tap raycasts from the
 * pointer and asks MapObjectManager which map object was hit. isTouch and touchMapObject are reset
 * at the start of each enabled call, so they hold only for the frame of the release.
 */
using UnityEngine;
using calvonor;

/// <summary>
/// タッチ入力を管理するクラスです.
/// </summary>
public class TouchManager : SingletonMono<TouchManager>
{
	/// <summary>タッチフラグ.</summary>
	public bool isTouch { get { return m_IsTouch; } }
	/// <summary>長押しフラグ.</summary>
	public bool isPress { get { return m_IsPress; } }
	/// <summary>ドラッグフラグ.</summary>
	public bool isDrag
	{
		get
		{
			if (Input.touchCount == 0)
			{
				return false;
			}
			return Input.GetTouch(0).phase == TouchPhase.Moved;
		}
	}

	/// <summary>有効フラグ.</summary>
	public bool isEnabledTouch
	{
		get
		{
			// Input also needs OpsManager to allow ops operation, so setting this flag alone does
			// not enable it.
			return m_IsEnabledTouch && SingletonMono<OpsManager>.instance.isEnableOperateOps;
		}
		set
		{
			m_IsEnabledTouch = value;

			// Clearing the press here means a release after re-enabling is not taken as a tap.
			if (!m_IsEnabledTouch)
			{
				m_IsTouch = false;
				m_IsPress = false;
			}
		}
	}

	/// <summary>
	/// タッチされているオブジェクト.
	/// </summary>
	public MapObject touchMapObject { get { return m_TouchMapObject; } }

	/// <summary>
	/// 初期化します.
	/// </summary>
	protected override void InitializeSingleton()
	{
		m_IsTouch = false;
		m_IsEnabledTouch = true;
		m_TouchMapObject = null;
	}

	/// <summary>
	/// 入力のアップデート処理です
	/// </summary>
	public void UpdateInput()
	{
		if (!SingletonMono<OpsManager>.instance.isEnableOperateOps)
		{
			// UiPlaceOpsが紐づいているGameObjectがActiveをOFFになった場合に
			// Update関数が処理されないため、入力処理を行わないようにします.
			m_IsTouch = false;
			m_IsPress = false;
		}

		if (isEnabledTouch)
		{
			m_IsTouch = false;
			m_TouchMapObject = null;

			if (Input.GetMouseButtonDown(0))
			{
				m_IsPress = true;
				m_IsMultiTouch = false;
				m_CurrRotY = Camera.main.transform.eulerAngles.y;
			}

			if (m_IsPress)
			{
				m_PrevRotY = m_CurrRotY;
				m_CurrRotY = Camera.main.transform.eulerAngles.y;
				// DeltaAngle handles wraparound: yaw going from 350 to 2 adds 12 degrees, not 348.
				m_TotalRotY += Mathf.Abs(Mathf.DeltaAngle(m_CurrRotY, m_PrevRotY));

				if (Application.isMobilePlatform)
				{
					if (Input.touchCount >= 2)
					{
						m_IsMultiTouch = true;
					}
				}
			}

			if (Input.GetMouseButtonUp(0))
			{
				// 5 degrees of accumulated yaw is the cutoff between a tap and a camera drag.
				if (m_TotalRotY >= 5f || m_IsMultiTouch)
				{
					m_IsTouch = false;
				}
				else
				{
					m_IsTouch = true;
				}

				if (m_IsPress && m_IsTouch)
				{
					Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

					RaycastHit[] hitList = Physics.RaycastAll(ray);
					if (hitList != null && hitList.Length > 0)
					{
						m_TouchMapObject = SingletonMono<MapObjectManager>.instance.GetMapObjectFromRaycastHit(hitList);
					}
				}

				m_IsPress = false;
				m_IsMultiTouch = false;
				m_CurrRotY = 0f;
				m_PrevRotY = 0f;
				m_TotalRotY = 0f;
			}
		}
	}

	// 内部データ
	private bool m_IsTouch; // タッチしたかどうか
	private bool m_IsMultiTouch; // マルチタッチでPressしたかどうか
	private bool m_IsPress; // Pressしているかどうか
	private bool m_IsEnabledTouch = true;
	private MapObject m_TouchMapObject; // タッチされているオブジェクト
	private float m_CurrRotY; // 現在のY回転量
	private float m_PrevRotY; //前回のY回転量
	private float m_TotalRotY; // 合計Y回転量
}
