/*
 * Exposes the fixed parts of the photo screen, mostly as serialized fields returned by read-only
 * getters. The three toggles are the exception. Each of their getters finds the Toggle under its
 * assigned GameObject with GetComponentInChildren on first use, then caches it in a private field.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 配置が決まっているUIの制御クラス
/// </summary>
public class UIPlaceUiPhoto : MonoBehaviour
{
    /// <summary>
    /// AR背景
    /// </summary>
    public RawImage arBackground { get { return m_ArBackground; } }
    [SerializeField, Tooltip("AR背景")]
    private RawImage m_ArBackground = null;

    /// <summary>
    /// 通常背景
    /// </summary>
    public Image normalBackground { get { return m_NormalBackground; } }
    [SerializeField, Tooltip("通常背景")]
    private Image m_NormalBackground = null;

    /// <summary>
    /// 松の親
    /// </summary>
    public Transform matsuParent { get { return m_MatsuParent; } }
    [SerializeField, Tooltip("松の親")]
    private Transform m_MatsuParent = null;



    /// <summary>
    /// 戻るボタン
    /// </summary>
    public Button backButton { get { return m_BackButton; } }
    [SerializeField, Tooltip("戻るボタン")]
    private Button m_BackButton = null;

    /// <summary>
    /// カメラボタン
    /// </summary>
    public Button cameraButton { get { return m_CameraButton; } }
    [SerializeField, Tooltip("カメラボタン")]
    private Button m_CameraButton = null;



    /// <summary>
    /// ARトグル
    /// </summary>
    public Toggle arToggle
    {
        // Unity's overloaded == treats a missing or destroyed Toggle as null, so the search
        // repeats on each access until a Toggle is found. If m_ArToggleObject itself is
        // unassigned, the search fails instead of returning null.
        get { return m_ArToggle == null ? m_ArToggle = m_ArToggleObject.GetComponentInChildren<Toggle>() : m_ArToggle; }
    }
    /// <summary>
    /// This field is not serialized; only the getter above fills it.
    /// </summary>
    private Toggle m_ArToggle = null;

    /// <summary>
    /// 上下反転トグル
    /// </summary>
    public Toggle upsideDownToggle
    {
        get { return m_UpsideDownToggle == null ? m_UpsideDownToggle = m_UpsideDownToggleObject.GetComponentInChildren<Toggle>() : m_UpsideDownToggle; }
    }
    private Toggle m_UpsideDownToggle = null;

    /// <summary>
    /// 内側カメラトグル
    /// </summary>
    public Toggle insideCameraToggle
    { 
        get { return m_InsideCameraToggle == null ? m_InsideCameraToggle = m_InsideCameraToggleObject.GetComponentInChildren<Toggle>() : m_InsideCameraToggle; }
    }
    private Toggle m_InsideCameraToggle = null;

    /// <summary>
    /// ARトグルのオブジェクト
    /// </summary>
    public GameObject arToggleObject { get { return m_ArToggleObject; } }
    /// <summary>
    /// These objects must be assigned in the inspector for the lazy toggle getters to work. Their
    /// own getters return the GameObject as it is, with no search.
    /// </summary>
    [SerializeField, Tooltip("ARトグルのオブジェクト")]
    private GameObject m_ArToggleObject = null;

    /// <summary>
    /// 上下反転トグルのオブジェクト
    /// </summary>
    public GameObject upsideDownToggleObject { get { return m_UpsideDownToggleObject; } }
    [SerializeField, Tooltip("上下反転トグルのオブジェクト")]
    private GameObject m_UpsideDownToggleObject = null;

    /// <summary>
    /// 内側カメラトグルのオブジェクト
    /// </summary>
    public GameObject insideCameraToggleObject { get { return m_InsideCameraToggleObject; } }
    [SerializeField, Tooltip("内側カメラトグルのオブジェクト")]
    private GameObject m_InsideCameraToggleObject = null;



    /// <summary>
    /// 動かすときのアイコン
    /// </summary>
    public GameObject moveIcon { get { return m_MoveIcon; } }
    [SerializeField, Tooltip("動かすときのアイコン")]
    private GameObject m_MoveIcon = null;

}
