/*
 * Deep clones an object graph. mapDict maps each original to its copy, so shared or cyclic
 * references are cloned only once. A subclass copy constructor that chains to the protected one
 * registers itself before copying children, so a cycle back to srcObj returns the partial copy.
 */
using System;
using System.Collections.Generic;

namespace Calrito.Opc.Client.UIModel.MVVM
{
    public abstract class DeepCloneable : NotifyPropertyChangedObject
    {
        protected abstract DeepCloneable DeepCloneHelper(IDictionary<DeepCloneable, DeepCloneable> mapDict);

        protected DeepCloneable()
        { }

        protected DeepCloneable(DeepCloneable srcObj, IDictionary<DeepCloneable, DeepCloneable> mapDict)
        {
            mapDict[srcObj] = this;
        }

        public DeepCloneable DeepClone()
        {
            return DeepClone(new Dictionary<DeepCloneable, DeepCloneable>());
        }

        /// <summary>
        /// Returns an existing copy if there is one; otherwise it delegates to the subclass helper.
        /// </summary>
        protected DeepCloneable DeepClone(IDictionary<DeepCloneable, DeepCloneable> mapDict)
        {
            if (null == mapDict) throw new ArgumentException("mapDict");
            if (!mapDict.ContainsKey(this))
                return DeepCloneHelper(mapDict);
            else
                return mapDict[this];
        }

    }
}
