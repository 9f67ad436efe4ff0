/*
 * Abstract generic base that keeps one Unity component, which derived wrappers reach through a
 * protected field.
 */
using UnityEngine;

namespace App
{
    internal abstract class ComponentWrapper<TComponent> where TComponent : UnityEngine.Component
    {
        /// <summary>
        /// Underlying unity class
        /// </summary>
        protected TComponent Component;
        
        /// <summary>
        /// Being internal, only code in this assembly can build these wrappers.
        /// </summary>
        internal ComponentWrapper(TComponent target)
        {
            Component = target;
        }
    }
}
