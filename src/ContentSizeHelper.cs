/// <summary>
/// コンテンツサイズの表示用文字列
/// </summary>
public static class ContentSizeHelper
{
    static readonly string[] Units = new string[] { "B", "KB", "MB", "GB" };

    /// <summary>
    /// バイト数を1024ごとに単位を上げて小数1桁で返す。12900000 gives "12.3 MB".
    /// </summary>
    public static string GetFormatSizeString(long size)
    {
        double value = size;
        int unit = 0;
        // Stops at GB, so 1099511627776 bytes prints "1024.0 GB"; a negative size skips the loop
        // and prints in B.
        while (value >= 1024 && unit < Units.Length - 1)
        {
            value /= 1024;
            unit++;
        }
        return string.Format("{0:0.0} {1}", value, Units[unit]);
    }
}
