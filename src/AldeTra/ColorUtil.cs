using UnityEngine;

namespace AldeTra
{
    public static class ColorUtil
    {
        /// <summary>
        /// Wraps text in a rich-text color tag, e.g. "&lt;color=#FF0000FF&gt;text&lt;/color&gt;".
        /// </summary>
        public static string RichTextColor(Color32 color, string text)
        {
            return string.Format("<color=#{0:X2}{1:X2}{2:X2}{3:X2}>{4}</color>", color.r, color.g, color.b, color.a, text);
        }
    }
}
