/*
 * Decides which types a BinaryFormatter may create while reading a profile file: BindToType
 * resolves each requested name and returns the type only when IsProfileType accepts it, otherwise
 * it throws and deserialization stops.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SyraRia.TBAUtilities
{
    /// <summary>
    /// Restricts the deserialization of profile files to the types of this product's assemblies and
    /// the strings, GUIDs and lists that they hold.
    /// </summary>
    public sealed class CProfileTypesBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            // This overload returns null for a name it cannot resolve, which falls through to the
            // throw below.
            Type objType = Type.GetType(typeName + ", " + assemblyName);
            if (objType != null && IsProfileType(objType))
            {
                return objType;
            }
            throw new SerializationException("Unexpected type in profile file: " + typeName);
        }

        private static bool IsProfileType(Type objType)
        {
            // Generic arguments are checked first and recursively, so List<Guid> passes but
            // List<int> fails because int matches none of the rules.
            foreach (Type objArgument in objType.GetGenericArguments())
            {
                if (!IsProfileType(objArgument))
                {
                    return false;
                }
            }
            string strAssembly = objType.Assembly.GetName().Name;
            return strAssembly == "ProfileManagement" || strAssembly.StartsWith("SyraRia.") ||
                   objType == typeof(string) || objType == typeof(Guid) || objType == typeof(ArrayList) ||
                   (objType.IsGenericType && objType.GetGenericTypeDefinition() == typeof(List<>));
        }
    }
}
