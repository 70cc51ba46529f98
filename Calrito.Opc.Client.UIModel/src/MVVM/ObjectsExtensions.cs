using System.Windows.Controls;
using System.Reflection;

namespace Calrito.Opc.Client.UIModel.MVVM
{
    public static class ObjectsExtensions
    {
        /// <summary>
        /// Copies public property values from source to target by matching names, through
        /// reflection. The copy is shallow: references are assigned, not cloned. A property is
        /// copied only when the source has a public getter and the target has a public setter.
        /// Types are not compared, so a type mismatch makes Invoke throw.
        /// </summary>
        public static void CopyTo(this object source, object target)
        {
            var PI_Sources = source.GetType().GetProperties();
            var PI_Targets = target.GetType().GetProperties();
            foreach (PropertyInfo pSource in PI_Sources)
            {
                foreach (PropertyInfo pTarget in PI_Targets)
                {
                    if (pTarget.Name == pSource.Name)
                    {
                        var SetMethod = pTarget.GetSetMethod();
                        var GetMethod = pSource.GetGetMethod();
                        if (SetMethod != null && GetMethod != null)
                        {
                            SetMethod.Invoke(target, new []{GetMethod.Invoke(source, null)});
                        }
                    }
                }
            }
        }
    }
}
