/*
 * Serializable record of one asset's placement, size, center and type, exposed through Vector2
 * properties for layout code.
 */
using System;
using UnityEngine;

namespace AldeTra
{
    [Serializable]
    public class AssetsVO
    {
        public string id;
        public string source;
        public float x;
        public float y;
        public float width;
        public float height;
        public float centerX;
        public float centerY;
        public string type;
        /// <summary>
        /// Private and unmarked, so Unity serialization skips it; it stays zero until SetDesignSize
        /// is called.
        /// </summary>
        Vector2 _designSize;

        public void SetDesignSize(Vector2 size) {
            _designSize = size;
        }

        public Vector2 Position
        {
            get { return new Vector2(x,y); }
        }
        
        public Vector2 Center
        {
            get { return new Vector2(centerX,centerY); }
        }

        public Vector2 Size
        {
            get { return new Vector2(width, height); }
        }

        public Vector2 DesignSize {
            get { return _designSize; }
        }

        public string name
        {
            // Text before the first dot: "icon.ball.png" gives "icon", and a name with no dot is
            // returned whole.
            get { return source.Split('.')[0]; }
        }
    }
}
