/*
 * Marks a symbol that is used without a visible caller (through reflection, binding or an
 * attribute), so usage inspections do not report it as unused.
 */
using System;

namespace MemeCreator.Annotations
{
    [AttributeUsage(AttributeTargets.All)]
    public sealed class UsedImplicitlyAttribute : Attribute
    {
    }
}
