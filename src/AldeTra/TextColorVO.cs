using System;

namespace AldeTra
{
    /// <summary>
    /// One entry of colors.json (GameData.colors). No code reads an entry's fields, so the type
    /// holds none.
    /// </summary>
    [Serializable]
    public class TextColorVO
    {
    }
}
