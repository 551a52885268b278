/*
 * Serializable payload that carries a single bug report message string.
 */
using System;
namespace AldeTra
{
    [Serializable]
    public class BugReportVO
    {
        public string message;
    }
}
