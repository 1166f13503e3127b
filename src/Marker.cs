/*
 * Ties a 3D Online Maps marker to a 2D screen-space marker. On Start, it asks the HelloWalkManager
 * to create the 2D counterpart from the marker's custom data. Each LateUpdate moves that
 * counterpart to this object's screen position. Enabling and disabling are mirrored onto it, and
 * destruction asks the manager to remove it.
 */
using calvonor;
using UnityEngine;

public class Marker : MonoBehaviour
{
    public MarkerController Marker2D { get { return marker2D; } }

    private MarkerController marker2D;
    private Transform selfTrn;
    private OnlineMapsMarker3DInstance onlineMapsMarkerInstance;

    void Start()
    {
        selfTrn = transform;
        onlineMapsMarkerInstance = GetComponent<OnlineMapsMarker3DInstance>();
        // Expects the Online Maps marker's customData to be an SoltazoMarker.CustomInfo; any other
        // type makes this cast throw.
        marker2D = SingletonMono<HelloWalkManager>.instance.CreateMarker2D((SoltazoMarker.CustomInfo)onlineMapsMarkerInstance.marker.customData);
    }

    void LateUpdate()
    {
        // LateUpdate runs after the frame's Update calls, so the 2D marker follows the final 3D
        // position; hidden 2D markers are not moved.
        if (marker2D != null && marker2D.gameObject.activeSelf)
        {
            marker2D.SetPosition(RectTransformUtility.WorldToScreenPoint(Camera.main, selfTrn.position));
        }
    }

    void OnEnable()
    {
        // OnEnable runs before Start on first activation, when marker2D is still null, so the
        // check is needed.
        if(marker2D != null)
        {
            marker2D.SetActive(true);
        }
    }

    void OnDisable()
    {
        if (marker2D != null)
        {
            marker2D.SetActive(false);
        }
    }

    void OnDestroy()
    {
        // Removal is skipped when the manager instance is null.
        if (SingletonMono<HelloWalkManager>.instance != null)
        {
            SingletonMono<HelloWalkManager>.instance.RemoveMarker2D(marker2D);
            marker2D = null;
        }
    }
}
