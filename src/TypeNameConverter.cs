/*
 * A serialization binder that rewrites "GameState" to "OldGameState" in both the type and assembly
 * names, so stored data loads into OldGameState. For example, "GameState+BlockState" becomes
 * "OldGameState+BlockState".
 */
using System;
using System.Runtime.Serialization;

public class TypeNameConverter : SerializationBinder
{
	public override Type BindToType(string assemblyName, string typeName)
	{
		typeName = typeName.Replace("GameState", "OldGameState");
		assemblyName = assemblyName.Replace("GameState", "OldGameState");
		// Type.GetType returns null when the rewritten name does not resolve.
		return Type.GetType($"{typeName}, {assemblyName}");
	}
}
