/*
 * Flag set describing how a method touches a collection.
 */
using System;

namespace MemeCreator.Annotations
{
    [Flags]
    public enum CollectionAccessType
    {
        None = 0,
        Read = 1,
        ModifyExistingContent = 2,
        /// <summary>
        /// Combines ModifyExistingContent with bit 4, giving 6, so any check for
        /// ModifyExistingContent also matches UpdatedContent.
        /// </summary>
        UpdatedContent = ModifyExistingContent | 4
    }
}
