/*
 * Applies a serialized sorting layer name and order to every Renderer on this object. This happens
 * on Awake and on each inspector change, and also in edit mode. Each property setter stores the
 * value and pushes it to all renderers found at that moment.
 */
using UnityEngine;

[RequireComponent(typeof(Renderer))]
[ExecuteInEditMode]
public class SortingLayer : MonoBehaviour
{
    [SortingLayerAttribute]
    [SerializeField]
    private string layerName = "Default";

    [SerializeField]
    private int orderInLayer;

    private Renderer _renderer;

    private void Awake()
    {
        LayerName = layerName;
        OrderInLayer = orderInLayer;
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
            foreach (Renderer rend in GetComponents<Renderer>())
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
            foreach (Renderer rend in GetComponents<Renderer>())
            {
                rend.sortingOrder = orderInLayer;
            }
        }
    }
}
