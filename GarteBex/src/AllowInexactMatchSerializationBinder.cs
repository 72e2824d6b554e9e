using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace GarteBex
{
    public sealed class AllowInexactMatchSerializationBinder : SerializationBinder
    {
        private static Dictionary<string, Type> typeBindings = new Dictionary<string, Type>();

        /// <summary>
        /// The assemblies whose types a project document is made of.
        /// </summary>
        private static readonly string[] documentAssemblies = { "GarteBex", "RenleTra", "MathNet.Spatial" };

        /// <summary>
        /// A project holds only its own types and lists and arrays of them or of plain values, so
        /// no other type is made from a project file.
        /// </summary>
        private static bool IsDocumentType(Type type)
        {
            if (type.IsArray)
            {
                return IsDocumentType(type.GetElementType());
            }
            if (type.IsGenericType)
            {
                return type.GetGenericTypeDefinition() == typeof(List<>) && type.GetGenericArguments().All(IsDocumentType);
            }
            return type.IsPrimitive || type == typeof(string) || type == typeof(decimal) || documentAssemblies.Contains(type.Assembly.GetName().Name);
        }

        public override Type BindToType(string assemblyName, string typeName)
        {
            // Try getting it from the cache first.
            Type resultType;
            var key = $"{typeName}, {assemblyName}";
            if (typeBindings.TryGetValue(key, out resultType))
            {
                return resultType;
            }

            // First try to bind with the assembly qualified name, so load using the type name and assemly name as specified
            // during serialization.
            try
            {
                resultType = Type.GetType(key);
            }
            catch { /* could not bind specific assembly version */
                resultType = null;
            }

            if (resultType == null)
            {
                // If that fails, then try to bind with just the type name and assembly name without the version information.
                // Hence, it will try and load it even if it has a difference assembly version.
                var comma = assemblyName.IndexOf(',');
                var asmName = comma < 0 ? assemblyName : assemblyName.Remove(comma);
                var tname = $"{typeName}, {asmName}";

                try
                {
                    resultType = Type.GetType(tname);
                }
                catch { /* could not bind due to version mismatch */
                    resultType = null;
                }
            }

            if (resultType == null)
            {
                // If that fails, lookup the type in the assemblies currently loaded in the current execution domain, and lookup the first
                // type that matches the full name of the serialized type.
                try
                {
                    resultType = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).SelectMany(a => a.ExportedTypes)
                        .Where(a => a.FullName == typeName).FirstOrDefault();
                }
                catch ( Exception)  
                {
                    resultType = null;
                }
            }

            if (resultType == null)
            {         
                // If that fails, then lookup without the version number and hope there is only one matching type name
                var name = typeName.Split('.').Last();

                try
                {
                    resultType = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).SelectMany(a => a.ExportedTypes)
                        .Where(a => a.Name == name).FirstOrDefault();
                }
                catch ( Exception)
                {
                    resultType = null;
                }
            }

            if (resultType == null || !IsDocumentType(resultType))
            {
                throw new SerializationException($"{typeName} is not a type of a project document.");
            }

            // Cache the result for performance.
            typeBindings[key] = resultType;

            return resultType;
        }
    }
}
