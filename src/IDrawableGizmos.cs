/// <summary>
/// Lets an object expose a readable and writable switch for drawing gizmos.
/// </summary>
public interface IDrawableGizmos
{
    bool EnableGizmos
    {
        get; set;
    }

}
