/*
 * Attribute carrying a Title, settable only through its property, for naming a screen.
 */
using System;

namespace MemeCreator.Annotations
{
    public class ScreensAttribute : Attribute
    {
        public string Title { get; set; }
    }
}
