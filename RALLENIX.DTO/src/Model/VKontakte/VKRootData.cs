/*
 * Top-level envelopes for VKontakte replies. A reply reads either as VKErrorRoot, taking its error
 * key, or as VKGenericRoot<T>, taking its response key.
 */
namespace RALLENIX.DTO.Model.VKontakte
{
    public class VKErrorRoot
    {
        /// <summary>
        /// The type of error
        /// </summary>
        public VKError error { get; set; }
    }
    /// <summary>
    /// T is set by the caller, for example VKGenericRoot&lt;VKList&lt;VKChat&gt;&gt;, and response
    /// stays null when the JSON has no response key.
    /// </summary>
    public class VKGenericRoot<T>
    {
        /// <summary>
        /// The container for the response that is expected
        /// </summary>
        public T response { get; set; }
    }
}
