using System;

namespace ReportingConfig.UI.Annotations
{
    // http://www.jetbrains.com/resharper/docs/ReSharperDocs.pdf 
    [Flags]
    public enum ImplicitUseKindFlags
    {
        /// <summary>
        /// Default combines Access, Assign and InstantiatedWithFixedConstructorSignature, value 7.
        /// </summary>
        Default = Access | Assign | InstantiatedWithFixedConstructorSignature,
        Access = 1,
        Assign = 2,
        InstantiatedWithFixedConstructorSignature = 4,
        InstantiatedNoFixedConstructorSignature = 8,
    }

    // http://www.jetbrains.com/resharper/docs/ReSharperDocs.pdf 
    [Flags]
    public enum ImplicitUseTargetFlags
    {
        /// <summary>
        /// WithMembers is 3, covering both the element and its members.
        /// </summary>
        Default = Itself,
        Itself = 1,
        Members = 2,
        WithMembers = Itself | Members
    }
}
