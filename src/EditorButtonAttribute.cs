using System;

/// <summary>
/// Marks a public parameterless method to be shown as a button in the inspector.
/// </summary>
[AttributeUsage(AttributeTargets.Method)]
public class EditorButtonAttribute : Attribute
{
}
