/// <summary>
/// Registration response returning a new uuid and an id.
/// </summary>
[System.Serializable]
public class ResUserRegisterNewUser : ResBase
{
	public string uuid;
	public int id;
}
