/*
 * Spins this object around another object's position about the world up axis at (1 + speed)
 * degrees per second.
 */
using UnityEngine;

public class RotateAround : MonoBehaviour {
    public GameObject aroundThisObject;
    public float speed = 50;
    private void Update() {
        transform.RotateAround(aroundThisObject.transform.position, Vector3.up, (1 + speed) * Time.deltaTime);
    }
}
