/// <summary>
/// 三维坐标，用double保存，方便LitJson读写
/// </summary>
[System.Serializable]
public struct Vec3
{
    /// <summary>
    /// Public fields default to 0, so default(Vec3) is the origin.
    /// </summary>
    public double x;
    public double y;
    public double z;
}
