using System;

namespace Calrito.Opc.Client.UIModel.MVVM
{
    /// <summary>
    /// Helper class for MVVM Initialize Commands.
    /// </summary>
    /// <typeparam name="T">TKey or TValue from IDictionary&lt;TKey,
    /// TValue&gt; used for initializing from resource dictionary  
    /// </typeparam>
    public class ValueEventArgs<T> : EventArgs
    {
        public ValueEventArgs()
        {

        }

        public ValueEventArgs(T value)
            : this()
        {
            Value = value;
        }

        /// <summary>
        /// Initialize handlers write their result here. If they don't, it stays default(T).
        /// </summary>
        public T Value { get; set; }
    }
}
