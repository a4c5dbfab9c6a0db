using System;

namespace MemeCreator.Annotations
{
    /// <summary>
    /// Indicates that the value of marked element could never be null
    /// <para>Allow null and disallow null attributes can be used on method parameters to validate if they are properly null checked</para>
    /// <para>In the code below, you will get a warning that you are inconsistent</para> 
    /// <para>with the contract (passing a null value to parameter marked as not null)</para>
    /// <code>
    /// [AllowNull] string Message;
    /// [DisallowNull] string DefaultMessage;
    ///
    /// void Foo(string message = Message)
    /// {
    ///   this.DefaultMessage = message; //&lt;-- warning 'null' assigned to disallow null
    /// }
    /// </code>
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property |
      AttributeTargets.Delegate | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    sealed class NotNullAttribute : Attribute { }

    /// <summary>
    /// Allow null attribute can be used on method parameters to validate if they are properly null checked
    /// <para>In the code below, you can indicate that backup can be null</para>
    /// <code>
    /// [AllowNull] string Message;
    /// void Foo(string backup = Message) //&lt;-- Message can be null
    /// {
    ///   
    /// }
    /// </code>
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method)]
    public sealed class AllowNullAttribute : Attribute { }

    /// <summary>
    /// Disallow null attribute can be used on method parameters to validate if they are being passed null checked ones
    /// <para>In the code below, you will get a warning that you are inconsistent</para> 
    /// <para>with the contract (passing a value to a parameter marked as 'always null')</para>
    /// <code>
    /// [AlwaysNull] string Message;
    /// [DisallowNull] string DefaultMessage;
    ///
    /// void Foo(string message = Message)
    /// {
    ///   this.DefaultMessage = message; //&lt;-- warning 'always null to disallowed null' that Message will be passed for message param
    /// }
    /// </code>
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class DisallowNullAttribute : Attribute { }

    /// <summary>
    /// Can be appllied to symbols of types derived from IEnumerable as well as to symbols of Task
    /// and Lazy classes to indicate that neither the collection itself nor its elements can be
    /// null. Applying this attribute is similar to applying both [NotNull] and [ItemNotNull].
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property |
      AttributeTargets.Delegate | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    sealed class ItemNotNullAttribute : Attribute { }
}
