/// <summary>
/// Selects a remote config provider; UNITY is 0 and so is the default, FIREBASE is 1.
/// </summary>
public enum RemoteConfigSource
{
    UNITY = 0,
    FIREBASE = 1
}
