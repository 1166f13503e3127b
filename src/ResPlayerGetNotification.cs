/// <summary>
/// Notification response with three flags: present, dtx and dispatch_matsu.
/// </summary>
[System.Serializable]
public class ResPlayerGetNotification : ResBase
{
	public bool present;
	public bool dtx;
	public bool dispatch_matsu;
}
