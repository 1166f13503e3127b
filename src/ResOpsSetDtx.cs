/// <summary>
/// Response that returns the owned dtx after it has been set.
/// </summary>
[System.Serializable]
public class ResOpsSetDtx : ResBase
{
	public OwnDtxData own_dtx;
}
