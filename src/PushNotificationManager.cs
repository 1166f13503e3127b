/*
 * Keeps a serialized FelloPush reference on a singleton object that survives scene loads.
 */
using UnityEngine;

/// <summary>
/// プッシュ通知マネージャー.
/// </summary>
public class PushNotificationManager : calvonor.SingletonMono<PushNotificationManager>
{
	[SerializeField]
	[Tooltip("FelloPush")]
	FelloPush m_FelloPush;

	protected override void InitializeSingleton()
	{
		DontDestroyOnLoad(gameObject);
	}
}
