/*
 * Collects what a method call reported: an error text, an info text, a status number and a list of
 * warnings. The Has flags are true only for non-empty values. Warnings are parsed out of message
 * texts shaped as key, separator, message.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Calrito.Opc.Client.Services
{
    public class OutArgumentsContext
    {
        public bool HasError { 
            get
            {
                return !string.IsNullOrEmpty(Error);
            } 
        }
               
        public bool HasInfo
        {
            get
            {
                return !string.IsNullOrEmpty(Info);
            } 
        }
        
        public bool HasWarnings
        {
            get
            {
                return Warnings.Any();
            } 
        }

        IList<string> _warnings;
        public IList<string> Warnings
        {
            get
            {
                // The list is created on first read, so HasWarnings and callers adding to Warnings
                // never meet a null list.
                if (_warnings == null)
                {
                    _warnings = new List<string>();
                }
                return _warnings;
            }
        }

        public string Error { get; set; }
        public string Info { get; set; }
        public int StatusCode { get; set; }

        internal string GetWarningFromSource(string source)
        {
            return GetMessageFromSourceByKey(source, "Warning", ":");
        }

        private string GetMessageFromSourceByKey(string source, string key, string separator)
        {
            if (String.IsNullOrWhiteSpace(source))
            {
                return String.Empty;
            }

            // Empty pieces are dropped, so a leading separator is ignored and the key is looked
            // for in the first non-empty piece.
            var arr = source.Split(new[] {separator}, StringSplitOptions.RemoveEmptyEntries);

            if (arr.Length == 0)
            {
                return String.Empty;
            }

            if (arr[0].ToUpperInvariant().Contains(key.ToUpperInvariant()))
            {
                var sb = new StringBuilder();
                // The remaining pieces are joined without the separator, so "Warning: a:b" returns
                // " ab". The key may appear anywhere in the first piece, in any case.
                for (var i = 1; i < arr.Length; i++)
                {
                    sb.Append(arr[i]);
                }
                if (sb.Length > 0)
                {
                    return sb.ToString();
                }
            }

            return String.Empty;
        }
    }
}
