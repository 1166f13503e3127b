/*
 * Turns the needle each frame about its z axis by the main camera's yaw, so a camera facing 90
 * degrees gives a needle rotation of 90 degrees.
 */
using UnityEngine;

/// <summary>
/// コンパスを管理するクラスです.
/// </summary>
public class UICompass : MonoBehaviour
{
	[Tooltip("コンパスの針")]
	[SerializeField]
	private GameObject m_Needle;

	private void Start()
	{
		Input.compass.enabled = true;
	}

	private void Update()
	{
		m_Needle.transform.rotation = GetCompassRotation();
	}

	/// <summary>
	/// コンパスの回転を取得します.
	/// </summary>
	private Quaternion GetCompassRotation()
	{
		float x = 0;
		float y = 0;
		float z = Camera.main.transform.eulerAngles.y;

		Quaternion compassRotation = Quaternion.Euler(new Vector3(x, y, z));
		return compassRotation;
	}
}
