using System;

namespace  PriviNor.Utilities;

/// <summary>
/// Every result uses Math.Round's default to-even rounding, so RoundOff(0.125, 2) gives 0.12, not
/// 0.13.
/// </summary>
public static class UnitConvert
{
    #region 单位转换
    /// <summary>
    /// 米转换英尺
    /// </summary>
    /// <param name="meter"></param>
    /// <returns></returns>
    public static double To_meter_inch(this double meter,int deci = 8)
    {
        // Divides by 0.3048 metres per foot, so 3.048 gives 10 before rounding to 8 places.
        return Math.Round(meter / 0.3048, deci);
    }

    /// <summary>
    /// 英尺转换米
    /// </summary>
    /// <param name="inch"></param>
    /// <param name="deci"></param>
    /// <returns></returns>
    public static double To_inch_meter(this double inch,int deci = 4)
    {
        return Math.Round(inch * 0.3048, deci);
    }

    /// <summary>
    /// 英尺转换mm
    /// </summary>
    /// <param name="inch"></param>
    /// <param name="deci"></param>
    /// <returns></returns>
    public static double To_inch_millimeter(this double inch, int deci = 0)
    {
        // The default of zero places returns whole millimetres: 1.0 gives 304.8, which is returned
        // as 305.
        return Math.Round(inch * 304.8, deci);
    }

    /// <summary>
    /// mm转换英尺
    /// </summary>
    /// <param name="mm"></param>
    /// <param name="deci"></param>
    /// <returns></returns>
    public static double To_millimeter_inch(this double mm, int deci=6)
    {
        // Converts to metres first, then to feet: 304.8 gives 1.0.
        return Math.Round(mm / 0.3048 / 1000, deci);
    }


    /// <summary>
    /// 四舍五入
    /// </summary>
    /// <param name="vlu"></param>
    /// <param name="deci"></param>
    /// <returns></returns>
    public static double RoundOff(this double vlu, int deci = 6)
    {
        return Math.Round(vlu, deci);
    }

    #endregion

}
