using UnityEngine;
using UnityEngine.UI;

namespace AldeTra
{
    /// <summary>
    /// Alpha and fade helpers for uGUI graphics (Spine's SkeletonGraphic is one too). Fades are
    /// LeanTween values on the graphic's object, so LeanTween.cancel(gameObject) stops them.
    /// </summary>
    public static class GraphicsExtensions
    {
        public static void SetAlpha(this Graphic graphic, float alpha)
        {
            Color c = graphic.color;
            c.a = alpha;
            graphic.color = c;
        }

        /// <summary>
        /// Sets alpha to from at once, then fades to to over time seconds after delay.
        /// </summary>
        public static LTDescr FadeIn(this Graphic graphic, float time, float delay = 0f, float from = 0f, float to = 1f)
        {
            graphic.SetAlpha(from);
            return LeanTween.value(graphic.gameObject, from, to, time).setDelay(delay).setOnUpdate((float a) => graphic.SetAlpha(a));
        }

        public static LTDescr FadeOut(this Graphic graphic, float time, float delay = 0f, float from = 1f, float to = 0f)
        {
            return graphic.FadeIn(time, delay, from, to);
        }

        /// <summary>
        /// Stops the fades and other tweens running on the graphic.
        /// </summary>
        public static void ClearAnims(this Graphic graphic)
        {
            LeanTween.cancel(graphic.gameObject);
        }
    }
}
