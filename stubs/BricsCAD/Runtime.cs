// Stand-in for the CAD host's .NET API (BricsCAD, Teigha.Runtime, Teigha.GraphicsInterface):
// runtime classes, the plug-in's load interface and attributes, and jig drawing, which only
// accepts the polylines it is given (nothing is rendered). Not the real thing.
using System;
using Teigha.Geometry;

namespace Teigha.Runtime
{
    public abstract class RXObject
    {
        public static RXClass GetClass(Type type) => new RXClass(type);
    }

    public class RXClass
    {
        private readonly Type m_type;
        internal RXClass(Type type) { m_type = type; }
        public bool IsDerivedFrom(RXClass other) => other.m_type.IsAssignableFrom(m_type);
    }

    /// <summary>
    /// The host calls Initialize after loading the plug-in and Terminate before it quits.
    /// </summary>
    public interface IExtensionApplication
    {
        void Initialize();
        void Terminate();
    }

    /// <summary>
    /// Names the plug-in's IExtensionApplication class.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class ExtensionApplicationAttribute : Attribute
    {
        public ExtensionApplicationAttribute(Type type) { Type = type; }
        public Type Type { get; }
    }

    /// <summary>
    /// Marks a method the host runs when the command name is typed.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class CommandMethodAttribute : Attribute
    {
        public CommandMethodAttribute(string globalName) { GlobalName = globalName; }
        public string GlobalName { get; }
    }
}

namespace Teigha.GraphicsInterface
{
    public class WorldDraw
    {
        internal WorldDraw() { }
        public WorldGeometry Geometry { get; } = new WorldGeometry();
    }

    public class WorldGeometry
    {
        internal WorldGeometry() { }

        /// <summary>
        /// Accepts the polyline; nothing is drawn.
        /// </summary>
        public bool Polyline(Polyline polylineObj) => true;
    }

    public class Polyline
    {
        public Point3dCollection Points { get; set; }
    }
}

// Namespaces the plug-in names in using directives without using anything in them.
namespace Teigha.GraphicsSystem { internal static class Unused { } }
namespace Bricscad.Windows { internal static class Unused { } }
