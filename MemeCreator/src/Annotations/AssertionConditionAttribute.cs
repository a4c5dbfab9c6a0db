/*
 * Marks a parameter as an assertion condition and records which kind of check it stands for.
 */
using System;

namespace MemeCreator.Annotations
{
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class AssertionConditionAttribute : Attribute
    {
        public AssertionConditionAttribute(AssertionConditionType conditionType)
        {
            ConditionType = conditionType;
        }

        public AssertionConditionType ConditionType { get; private set; }
    }

    /// <summary>
    /// Kinds of condition; IS_TRUE is 0, and the rest follow as 1, 2 and 3.
    /// </summary>
    public enum AssertionConditionType
    {
        IS_TRUE = 0,
        IS_FALSE, 
        IS_NULL, 
        IS_NOT_NULL
    }
}
