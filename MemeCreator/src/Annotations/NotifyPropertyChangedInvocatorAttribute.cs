/*
 * Marks the method of an INotifyPropertyChanged type that raises PropertyChanged for the property
 * named by its argument.
 */
using System;

namespace MemeCreator.Annotations
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class NotifyPropertyChangedInvocatorAttribute : Attribute
    {
    }
}
