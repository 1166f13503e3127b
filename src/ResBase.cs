/// <summary>
/// Every response carries err_no and err_msg; the other fields depend on the API.
/// </summary>
[System.Serializable]
public class ResBase
{
	/*
	API形式

		Master取得系はMasterData参照

		{
			"err_no":0,
			"err_msg":"msg",
			"~":"取得データ"
		}

	*/
	
	public int err_no;
	/// <summary>
	/// The server's message text that goes with err_no.
	/// </summary>
	public string err_msg;
}
