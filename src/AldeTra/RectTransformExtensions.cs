using UnityEngine;

namespace AldeTra
{
    public static class RectTransformExtensions
    {
        public static void SetWidth(this RectTransform rt, float width)
        {
            rt.sizeDelta = new Vector2(width, rt.sizeDelta.y);
        }

        public static void SetHeight(this RectTransform rt, float height)
        {
            rt.sizeDelta = new Vector2(rt.sizeDelta.x, height);
        }

        /// <summary>
        /// Distance of the top edge below the top anchor.
        /// </summary>
        public static void SetTop(this RectTransform rt, float top)
        {
            rt.offsetMax = new Vector2(rt.offsetMax.x, -top);
        }

        /// <summary>
        /// Makes the rect a line of the given thickness from one local point to another: pivot on
        /// its left middle at from, width the distance, turned towards to.
        /// </summary>
        public static void DrawLine(this RectTransform rt, Vector3 from, Vector3 to, float thickness)
        {
            Vector3 d = to - from;
            rt.pivot = new Vector2(0f, 0.5f);
            rt.localPosition = from;
            rt.sizeDelta = new Vector2(d.magnitude, thickness);
            rt.localRotation = Quaternion.Euler(0f, 0f, Mathf.Atan2(d.y, d.x) * Mathf.Rad2Deg);
        }
    }
}
