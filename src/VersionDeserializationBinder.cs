/*
 * Binds type names during binary deserialization against the running assembly, ignoring the
 * assembly name stored in the data.
 */
using System;
using System.Reflection;
using System.Runtime.Serialization;


//デシリアライズ用
public sealed class VersionDeserializationBinder : SerializationBinder
{
    public override Type BindToType(string assemblyName, string typeName)
    {
        if (!string.IsNullOrEmpty(assemblyName) && !string.IsNullOrEmpty(typeName))
        {
            Type typeToDeserialize = null;
            assemblyName = Assembly.GetExecutingAssembly().FullName;

            // The following line of code returns the type.
            typeToDeserialize = Type.GetType(string.Format("{0}, {1}", typeName, assemblyName));

            // Type.GetType returns null when the type is not found in that assembly; empty names
            // also yield null below.
            return typeToDeserialize;
        }

        return null;
    }
}
