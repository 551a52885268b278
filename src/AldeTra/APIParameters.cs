/*
 * Collects form fields as two parallel lists, names and values, kept aligned by index so the
 * request code can read both at one position; ToString renders each pair on its own line for
 * logging.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace AldeTra
{
    [Serializable]
    public class APIParameters
    {
        public List<string> FieldNames = new List<string>();

        public List<string> FieldValues = new List<string>();

        public void AddField(string field, string value, Encoding encoding = null)
        {
            FieldNames.Add(field);
            FieldValues.Add(value);
        }

        public void AddField(string field, string value)
        {
            AddField(field,value,null);
        }

        /// <summary>
        /// Integers are stored as their text, so 42 becomes "42".
        /// </summary>
        public void AddField(string field, int value)
        {
            AddField(field,value.ToString(),null);
        }

        public override string ToString()
        {
            string result = string.Empty;
            
            for (int i = 0, j = FieldNames.Count; i < j; i++) {
                result += "{ " + FieldNames[i] + " : " + FieldValues[i] + " }\n";
            }

            return result;
        }
    }
}
