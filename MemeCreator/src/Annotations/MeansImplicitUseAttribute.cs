/*
 * Attribute placed on other attributes or interfaces. It records how and on what targets symbols
 * carrying them count as used. Its two flag enums describe the kind of use and the targets, and
 * each has a combined Default value. The attribute is applied to itself with a fixed kind and
 * Default targets.
 */
using System;

namespace MemeCreator.Annotations
{
    /// <summary>
    /// Shoild be used on attributes and causes ReSharper
    /// to not mark symbols marked with such attributes as unused (as well as by other usage inspections)
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface)]
    [MeansImplicitUse(ImplicitUseKindFlags.InstantiatedWithFixedConstructorSignature, ImplicitUseTargetFlags.Default)]
    public sealed class MeansImplicitUseAttribute : Attribute
    {
        /// <summary>
        /// Set only through the constructors; private setters keep the value fixed after
        /// construction.
        /// </summary>
        [UsedImplicitly]
        public ImplicitUseKindFlags UseKindFlags { get; private set; }
        [UsedImplicitly]
        public ImplicitUseTargetFlags TargetFlags { get; private set; }

        /// <summary>
        /// Chains to the two-argument constructor with both defaults: kinds 7 (Access, Assign and
        /// fixed-constructor instantiation) and target Itself.
        /// </summary>
        public MeansImplicitUseAttribute()
            : this(ImplicitUseKindFlags.Default, ImplicitUseTargetFlags.Default)
        {
        }

        public MeansImplicitUseAttribute(ImplicitUseTargetFlags targetFlags)
            : this(ImplicitUseKindFlags.Default, targetFlags)
        {
        }

        /// <summary>
        /// The only constructor that assigns the properties; both other constructors route here.
        /// </summary>
        public MeansImplicitUseAttribute(
            [UsedImplicitly]ImplicitUseKindFlags useKindFlags, 
            [UsedImplicitly]ImplicitUseTargetFlags targetFlags)
        {
            UseKindFlags = useKindFlags;
            TargetFlags = targetFlags;
        }
    }

    /// <summary>
    /// Bit flags, so several kinds of use can be combined with |.
    /// </summary>
    [Flags]
    public enum ImplicitUseKindFlags
    {
        /// <summary>
        /// Refers to members declared after it; C# allows this, and the value is 1 | 2 | 4 = 7.
        /// InstantiatedNoFixedConstructorSignature (8) is not part of it.
        /// </summary>
        Default = Access | Assign | InstantiatedWithFixedConstructorSignature,
        Access = 1,
        Assign = 2,
        InstantiatedWithFixedConstructorSignature = 4,
        InstantiatedNoFixedConstructorSignature = 8,
    }

    [Flags]
    public enum ImplicitUseTargetFlags
    {
        /// <summary>
        /// Equal to Itself (1), so by default only the marked symbol counts as used, not its
        /// members.
        /// </summary>
        Default = Itself,
        Itself = 1,
        Members = 2,
        /// <summary>
        /// 1 | 2 = 3: the symbol and its members.
        /// </summary>
        WithMembers = Itself | Members
    }
}
