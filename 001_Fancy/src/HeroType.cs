/// <summary>
/// 英雄类型，按数字保存
/// </summary>
public enum HeroType
{
    /// <summary>
    /// 新建的英雄
    /// </summary>
    Empty = 0,
    /// <summary>
    /// 预设的英雄
    /// </summary>
    Preset = 1,
}
