/// <summary>
/// Master info request with only the id inherited from ReqBase.
/// </summary>
[System.Serializable]
public class ReqMasterDataMasterInfo : ReqBase
{
}
