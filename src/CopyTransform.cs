/*
 * Every frame, makes this object follow a source transform, copying world position, world Euler
 * angles and local scale, each only when its flag is set and each with its own offset added.
 * Nothing happens while the source is unassigned.
 */
using UnityEngine;

public class CopyTransform : MonoBehaviour
{
    [Tooltip("コピー先")]
    [SerializeField] private Transform m_CopyTransform;
    public Transform copyTransform { get { return m_CopyTransform; } set { m_CopyTransform = value; } }

    [Tooltip("位置をコピー")]
    [SerializeField] private bool m_IsCopyPosition;
    public bool isCopyPosition { get { return m_IsCopyPosition; } set { m_IsCopyPosition = value; } }

    [Tooltip("回転をコピー")]
    [SerializeField] private bool m_IsCopyRotation;
    public bool isCopyRotation { get { return m_IsCopyRotation; } set { m_IsCopyRotation = value; } }

    [Tooltip("スケールをコピー")]
    [SerializeField] private bool m_IsCopyScale;
    public bool isCopyScale { get { return m_IsCopyScale; } set { m_IsCopyScale = value; } }

    [Tooltip("位置のオフセット")]
    [SerializeField] private Vector3 m_OffsetPosition = Vector3.zero;
    public Vector3 offsetPosition { get { return m_OffsetPosition; } set { m_OffsetPosition = value; } }

    [Tooltip("回転のオフセット")]
    [SerializeField] private Vector3 m_OffsetRotation = Vector3.zero;

    [Tooltip("スケールのオフセット")]
    [SerializeField] private Vector3 m_OffsetScale = Vector3.zero;

    private void Update()
    {
        if (m_CopyTransform == null)
        {
            return;
        }

        if (m_IsCopyPosition == true)
        {
            transform.position = m_CopyTransform.position + m_OffsetPosition;
        }

        if (m_IsCopyRotation == true)
        {
            // The offset is added in degrees to the source's world Euler angles: source yaw 90
            // with offset (0, 45, 0) gives yaw 135.
            transform.eulerAngles = m_CopyTransform.eulerAngles + m_OffsetRotation;
        }

        if (m_IsCopyScale == true)
        {
            // The scale offset is added, not multiplied: source scale (1,1,1) with offset
            // (0.5,0,0) gives (1.5,1,1), and the default zero offset copies the scale unchanged.
            transform.localScale = m_CopyTransform.localScale + m_OffsetScale;
        }
    }
}
