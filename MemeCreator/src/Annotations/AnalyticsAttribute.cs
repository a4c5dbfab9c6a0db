/*
 * Marker attribute for classes that take part in usage statistics. Setting Ignore opts a class
 * out.
 */
using System;

namespace MemeCreator.Annotations
{
    /// <summary>
    /// Аннотация для класса, чтобы собирать статистику
    /// </summary>
    public class AnalyticsAttribute : Attribute
    {
        public AnalyticsAttribute()
        {
        }

        /// <summary>
        /// Same as setting Ignore after the parameterless constructor, which leaves it false.
        /// </summary>
        public AnalyticsAttribute(bool ignore)
        {
            Ignore = ignore;
        }

        /// <summary>
        /// Игнорировать класс для сбора статистики
        /// </summary>
        public bool Ignore { get; set; }
    }
}
