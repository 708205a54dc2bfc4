using System;

namespace CaoProv.Amazon.AWSS3
{
    /// <summary>
    /// Key of the variable maps. Two keys are equal when their parent types are equal and their names
    /// are equal ignoring case.
    /// </summary>
    public abstract class VariableInfo : IEquatable<VariableInfo>
    {
        protected VariableInfo(ParentObjectType parentObject, string name)
        {
            ParentObject = parentObject;
            Name = name;
        }

        public ParentObjectType ParentObject { get; }

        public string Name { get; }

        public override bool Equals(object obj)
        {
            return Equals(obj as VariableInfo);
        }

        public bool Equals(VariableInfo other)
        {
            return other != null && GetType() == other.GetType() && ParentObject == other.ParentObject
                && string.Equals(Name, other.Name, StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode()
        {
            return ParentObject.GetHashCode() ^ StringComparer.OrdinalIgnoreCase.GetHashCode(Name);
        }
    }

    /// <summary>
    /// Key of a system variable, a name starting with "@".
    /// </summary>
    public class SystemVariableInfo : VariableInfo
    {
        public SystemVariableInfo(ParentObjectType parentObject, string name)
            : base(parentObject, name)
        {
        }
    }

    /// <summary>
    /// Key of a user variable.
    /// </summary>
    public class UserVariableInfo : VariableInfo
    {
        public UserVariableInfo(ParentObjectType parentObject, string name)
            : base(parentObject, name)
        {
        }
    }
}
