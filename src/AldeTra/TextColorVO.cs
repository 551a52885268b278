using System;
using UnityEngine;

namespace AldeTra
{
    /// <summary>
    /// One entry of colors.json: the color used for a kind of text.
    /// </summary>
    [Serializable]
    public class TextColorVO
    {
        public TextColorType type;
        public Color color;
    }
}
