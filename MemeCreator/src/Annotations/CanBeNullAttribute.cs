using System;

namespace MemeCreator.Annotations
{
    /// <summary>
    /// Indicates that the value of the marked element could be null sometimes,
    /// so the check for null is necessary before its usage.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property |
      AttributeTargets.Delegate | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    sealed class CanBeNullAttribute : Attribute { }

    /// <summary>
    /// Can be applied to symbols of types derived from IEnumerable as well as to symbols of Task
    /// and Lazy classes to indicate that the elements of the collection, the task result or the
    /// lazy value can be null.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property |
      AttributeTargets.Delegate | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    sealed class ItemCanBeNullAttribute : Attribute { }
}
