/*
 * Applies a serialized sorting layer name and order to every Canvas on this object. This happens
 * on Awake and on each inspector change, and also in edit mode. Awake also makes the main camera
 * the canvas's world camera.
 */
using UnityEngine;

[RequireComponent(typeof(Canvas))]
[ExecuteInEditMode]
public class SortingLayerCanvas : MonoBehaviour
{
    [SortingLayerAttribute]
    [SerializeField]
    private string layerName = "Default";

    [SerializeField]
    private int orderInLayer;

    private Canvas _canvas;

    private void Awake()
    {
        _canvas = GetComponent<Canvas>();
        // Camera.main is read only once here, so if no camera is tagged MainCamera at this point,
        // worldCamera stays null.
        _canvas.worldCamera = Camera.main; //메인 카메라에 연결하기
        LayerName = layerName;
        OrderInLayer = orderInLayer;

        _canvas.sortingLayerName = layerName;
        _canvas.sortingOrder = orderInLayer;
    }

    private void OnValidate()
    {
        LayerName = layerName;
        OrderInLayer = orderInLayer;
    }

    public string LayerName
    {
        get { return layerName; }
        set
        {
            layerName = value;
            foreach (Canvas rend in GetComponents<Canvas>())
            {
                rend.sortingLayerName = layerName;
            }
        }
    }

    public int OrderInLayer
    {
        get { return orderInLayer; }
        set
        {
            orderInLayer = value;
            foreach (Canvas rend in GetComponents<Canvas>())
            {
                rend.sortingOrder = orderInLayer;
            }
        }
    }
}
