/// <summary>
/// AssetBundle名
/// </summary>
internal enum AssetBundleName
{
    csv = 0,
}
