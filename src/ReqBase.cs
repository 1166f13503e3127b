/// <summary>
/// Common base for request payloads; every Req class inherits its id field.
/// </summary>
[System.Serializable]
public class ReqBase
{
	public int id;
}
