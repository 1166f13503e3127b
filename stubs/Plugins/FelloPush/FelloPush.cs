// Stands in for the FelloPush push-notification SDK: the scripts only hold the component, so it
// registers nothing with any push service.
using UnityEngine;

/// <summary>
/// The push component kept on the PushNotificationManager; it registers for nothing.
/// </summary>
public class FelloPush : MonoBehaviour
{
}
