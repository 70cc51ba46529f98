using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using Opc.Ua;

namespace Calrito.Opc.Ua.Client.Types
{
    /// <summary>
    /// Helper class for various type encoding / decoding
    /// </summary>
    internal class EncodingHelper
    {
        #region Public methods

        /// <summary>
        /// Gets IEncodeable decoder instance for a certain decoder type
        /// </summary>
        public static IEncodeableDecoder GetEncodeableDecoder(IDecoder decoder)
        {
            // The returned reader only pairs with this decoder type; its methods cast or reflect
            // on the decoder, so mixing formats fails.
            if (decoder is XmlDecoder)
            {
                return new XmlIEncodeableDecoder();
            }
            else if (decoder is JsonDecoder)
            {
                return new JsonIEncodeableDecoder();
            }
            else if (decoder is BinaryDecoder)
            {
                return new BinaryIEncodeableDecoder();
            }
            // Any other decoder type yields null, so callers must check before use.
            return null;
        }

        /// <summary>
        /// Gets a private field value (from any class) by field name
        /// </summary>
        public static T GetDecoderPrivateField<T>(IDecoder decoder, string fieldName)
        {
            // A null decoder gives the default of T, for example 0 for a nesting level, rather
            // than an error.
            if (decoder == null) return default;
            var type = decoder.GetType();
            // Only the decoder's own runtime type is searched, so a field declared on a base class
            // is not found and fieldInfo is null.
            var fieldInfo = type.GetField(fieldName, BindingFlags.NonPublic | BindingFlags.Instance);
            // The cast throws if the field's value is not of type T.
            return (T)fieldInfo.GetValue(decoder);
        }

        /// <summary>
        /// Sets a private field value (from any class) by field name
        /// </summary>
        public static void SetDecoderPrivateField<T>(IDecoder decoder, string fieldName, T value)
        {
            // A null decoder is ignored, so the write silently does nothing.
            if (decoder == null) return;
            var type = decoder.GetType();
            var fieldInfo = type.GetField(fieldName, BindingFlags.NonPublic | BindingFlags.Instance);
            fieldInfo.SetValue(decoder, value);
        }

        /// <summary>
        /// Execute a private method of any object
        /// </summary>
        public static object ExecuteDecoderPrivateMethod(IDecoder decoder, string methodName, Type[] parameterTypes, params object[] parameters)
        {
            if (decoder == null) return null;
            var type = decoder.GetType();

            // A method whose parameter types match parameterTypes is preferred; otherwise the first
            // method with the right name and parameter count wins.
            MethodInfo methodInfo = type
                .GetRuntimeMethods()
                .Where(x => x.Name.Equals(methodName))
                .Select(m => new
                {
                    Method = m,
                    Parameters = m.GetParameters()
                })
                .OrderByDescending(p => p.Parameters.Length == parameterTypes.Length
                    && p.Parameters.Select(x => x.ParameterType)
                        .Zip(parameterTypes, (a, b) => a == b || (a.IsByRef && a.GetElementType() == b))
                        .All(r => r))
                .FirstOrDefault(p => p.Parameters.Length == parameterTypes.Length)?.Method;

            if (methodInfo == null)
            {
                // This and the next lookup only run when no method matched by count; the last one
                // matches by name alone.
                methodInfo = type.GetMethod(
                methodName,
                BindingFlags.NonPublic | BindingFlags.Instance,
                null, parameterTypes, null);
            }
            if (methodInfo == null)
            {
                methodInfo = type.GetMethod(
                methodName,
                BindingFlags.NonPublic | BindingFlags.Instance);
            }

            if (methodInfo != null)
            {
                // An out parameter's value is written back into the parameters array, which
                // callers read afterwards.
                return methodInfo.Invoke(decoder, parameters);
            }
            // Null here means no method was found, not that the method returned null.
            return null;
        }

        #endregion Public methods
    }
}
