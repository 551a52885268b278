/*
 * Holds a private dictionary from string keys to object values.
 */
using System.Collections;
using System.Collections.Generic;

namespace AldeTra
{
    public class FacebookLoginResponseVO
    {
        private IDictionary<string, object> data;
    }
}
