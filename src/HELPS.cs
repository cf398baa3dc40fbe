/// <summary>
/// Help item kinds 1 to 4, with NONE as the zero default.
/// </summary>
[System.Serializable]
public enum HELPS { NONE = 0, HELPS1 = 1, HELPS2 = 2, HELPS3 = 3, HELPS4 = 4}
