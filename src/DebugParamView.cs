using UnityEngine;

/// <summary>
/// デバッグパラメタ表示
/// Created once by CommonObject when its debug switch is on, and kept across scene loads.
/// </summary>
public class DebugParamView : MonoBehaviour
{

	private void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}
}
