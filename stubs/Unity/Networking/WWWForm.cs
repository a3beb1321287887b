// Stand-in for UnityEngine.WWWForm: fields sent as an application/x-www-form-urlencoded body.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class WWWForm
    {
        readonly StringBuilder fields = new StringBuilder();

        public void AddField(string fieldName, string value)
        {
            if (fields.Length > 0) fields.Append('&');
            // A null value is sent here as an empty one, while Unity's WWWForm throws on it.
            fields.Append(Uri.EscapeDataString(fieldName)).Append('=').Append(Uri.EscapeDataString(value ?? ""));
        }

        public byte[] data => Encoding.UTF8.GetBytes(fields.ToString());
        public Dictionary<string, string> headers
            => new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } };
    }
}
