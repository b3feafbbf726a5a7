// Stand-in for the UnityEngine attributes the scripts use (Unity engine is not available here).
using System;

namespace UnityEngine
{
    /// <summary>Marks a private field as serialized: Instantiate copies it.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    /// <summary>AddComponent first adds the listed components when the object lacks them.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type m_Type0;

        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }
    }
}
