/*
 * Response that lists the player's owned dtxs as OwnDtxData.
 */
using System.Collections.Generic;

[System.Serializable]
public class ResPlayerGetOwnDtxs : ResBase
{
	public List<OwnDtxData> own_dtxs;
}
