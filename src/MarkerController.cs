/*
 * Base for 2D map markers: it stores a latitude and longitude, moves its transform to a given
 * position, and lets subclasses override SetActive.
 */
using UnityEngine;

public class MarkerController : MonoBehaviour
{
    public double latitude { get; set; }

    public double longitude { get; set; }

    private Transform m_Transform;

    private void Awake()
    {
        m_Transform = transform;
    }

    public void SetPosition(Vector3 pos)
    {
        m_Transform.position = pos;
    }

    public virtual void SetActive(bool flag)
    {
        gameObject.SetActive(flag);
    }	
}
