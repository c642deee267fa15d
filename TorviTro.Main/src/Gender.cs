/// <summary>
/// Male is 0 and Female is 1, by declaration order.
/// </summary>
public enum Gender
{
    /// <summary>
    /// 男
    /// </summary>
    Male,
    /// <summary>
    /// 女
    /// </summary>
    Female
}
