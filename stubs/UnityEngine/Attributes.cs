// Stand-in for the Unity engine API (inspector and component attributes): markers only, except
// RequireComponent, which AddComponent honours. They derive from System.Attribute explicitly (src declares a
// global class Attribute).
using System;

namespace UnityEngine
{
    public sealed class AddComponentMenu : System.Attribute { public AddComponentMenu(string menuName) { } }

    public sealed class ExecuteInEditMode : System.Attribute { }

    public sealed class HideInInspector : System.Attribute { }

    public sealed class SerializeField : System.Attribute { }

    public sealed class TooltipAttribute : System.Attribute
    {
        public readonly string tooltip;
        public TooltipAttribute(string tooltip) { this.tooltip = tooltip; }
    }

    public sealed class RangeAttribute : System.Attribute { public RangeAttribute(float min, float max) { } }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : System.Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
    }
}

namespace UnityEngine.SocialPlatforms
{
    /// <summary>Named only by a using directive in the scripts.</summary>
    public interface ILocalUser { }
}
