/// <summary>
/// Tutorial-clear response with only the inherited err_no and err_msg.
/// </summary>
[System.Serializable]
public class ResPlayerClearTutorial : ResBase
{
}
