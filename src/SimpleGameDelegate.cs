/// <summary>
/// Void game callback signature that takes no arguments.
/// </summary>
public delegate void SimpleGameDelegate();
