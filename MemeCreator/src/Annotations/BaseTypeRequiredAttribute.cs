/*
 * Class-level attribute that records a base type which marked types are expected to derive from.
 */
using System;

namespace MemeCreator.Annotations
{
    /// <summary>
    /// It is itself marked with BaseTypeRequired(typeof(Attribute)), so the attribute applies its
    /// own rule to itself.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    [BaseTypeRequired(typeof(Attribute))]
    public sealed class BaseTypeRequiredAttribute : Attribute
    {
        public BaseTypeRequiredAttribute(Type baseType)
        {
            BaseType = baseType;
        }

        public Type BaseType { get; private set; }
    }
}
