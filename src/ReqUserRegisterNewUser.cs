/// <summary>
/// New-user registration request carrying only an os_cd value.
/// </summary>
[System.Serializable]
public class ReqUserRegisterNewUser : ReqBase
{
	public int os_cd;
}
