/// <summary>
/// Opens one present, named by own_present_id.
/// </summary>
[System.Serializable]
public class ReqPresentOpenPresent : ReqBase
{
	public int own_present_id;
}
