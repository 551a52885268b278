/*
 * Holds a parsed server reply plus its raw JSON text, with string-level helpers to rename a key in
 * raw and cut out the values payload.
 */
using System;
using System.Text.RegularExpressions;

namespace AldeTra
{
    [Serializable]
    public class APIResponseModel
    {
        public APIResponseCode code;
        public string msg;
        public int queries;
        public string query;
        public string raw;
        public void ChangeValueName (string newName, string oldName = "") {
            string checkFor = string.IsNullOrEmpty(oldName) ? "values" : oldName;    
            raw = raw.Replace("\""+checkFor+"\":","\""+newName+"\":");
        }

        public string GetValueAsString() {
            Regex regex = new Regex("\"values\":([{\\[].+[}\\]])");
            MatchCollection matches = regex.Matches(raw);
            string value = matches[0].Groups[1].Value;            
            // For {"values":[1,2]} the group captures "[1,2]}" and dropping the last character
            // leaves "[1,2]".
            return value.Substring(0,value.Length - 1);
        }
    }
}
