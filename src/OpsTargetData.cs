using System;

/// <summary>
/// ops/get_targets: one target.
/// </summary>
[Serializable]
public class OpsTargetData
{
}
