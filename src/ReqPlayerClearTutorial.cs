/// <summary>
/// Tutorial-clear request carrying a tutorial_id beside the id.
/// </summary>
[System.Serializable]
public class ReqPlayerClearTutorial : ReqBase
{
	public int tutorial_id;
}
