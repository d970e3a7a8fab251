/*
 * Maps a 0 to 1 value to a colour by blending only the hue between two cached colours. StartHSV
 * must run first to convert m_StartColor and m_EndColor to HSV. ChangeColorHSV then lerps the hue
 * and reuses the start colour's saturation and value.
 */
using UnityEngine;
/// <summary>
/// HSV值可以灵活控制图片颜色
/// </summary>
public static class ColorHSV
{
    public static Color m_StartColor;
    public static Color m_EndColor;
    static float startColorH;
    static float startColorS;
    static float startColorV;

    static float endColorH;
    static float endColorS;
    static float endColorV;

    /// <summary>
    /// Must run after both static colours are set; until it runs, every cached component is 0.
    /// </summary>
    public static void StartHSV()
    {
        Color.RGBToHSV(m_StartColor, out startColorH, out startColorS, out startColorV);
        Color.RGBToHSV(m_EndColor, out endColorH, out endColorS, out endColorV);
    }

    /// <summary>
    /// 颜色的过渡
    /// </summary>
    /// <param name="t">t的大小取决于颜色的过渡快慢</param>
    /// <returns></returns>
    public static Color ChangeColorHSV(float t)
    {
        //H开始的颜色 H结束的颜色 颜色的过渡速度
        float H = Mathf.Lerp(startColorH, endColorH, t);
        //H, S, V
        Color colorHsv = Color.HSVToRGB(H, startColorS, startColorV);
        // Mathf.Lerp clamps t, so t = 1 or more gives the end hue and t = 0 or less gives the
        // start hue; the hue is blended straight between the two values rather than around the
        // colour wheel.
        return colorHsv;
    }
}
