/*
 * Reflected member with its Type and a flag that is set when the member is a field.
 */
#pragma warning disable

using System;
using System.Reflection;


namespace LitJson
{
    internal struct PropertyMetadata
    {
        public MemberInfo Info;
        public bool       IsField;
        public Type       Type;
    }
}
