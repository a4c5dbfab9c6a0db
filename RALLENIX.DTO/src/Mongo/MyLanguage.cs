/*
 * MyLanguage pairs two string ids, its own and a language's, and Language pairs a language id with
 * a name; the id properties are virtual.
 */
using RALLENIX.DTO.Mongo;

namespace RALLENIX.DTO.Mongo
{
    public class MyLanguage
    {
        //PageId
        public virtual string MyLanguageId { get; set; }

        /// <summary>
        ///     Language PageId
        /// </summary>
        public string LanguageId { get; set; }
    }

    public class Language
    {
        public virtual string LanguageId { get; set; }

        /// <summary>
        ///     Language name
        /// </summary>
        public string Name { get; set; }
    }
}
