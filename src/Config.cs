/*
 * Scene-wide settings: inspector toggles for game systems, grid size and cell size, plus
 * leaderboard ids read from a JSON text resource in Awake.
 */
using UnityEngine;

[System.Serializable]
public class GameConfig {
    public string leaderboardid = string.Empty;
    public string survivalLeaderboardid = string.Empty;
    
}

public class Config : InstanceManager<Config> {
    private GameConfig gameConfig = new GameConfig();
    public GameConfig GameConfig => gameConfig;
    public bool skipMenuScreen;

    public bool enableBombSystem;
    
    public bool ClassicMode;
    
    public bool IsSpawnNewBlockPerDrop;

    public int gridSize = 10;

    public Vector2 cellSize = new Vector2(1, 1);
    

    [Header("Ads Setting")]
    public bool showBottomBanner;

    public bool enableHelpSystem = true;
    public bool enableCoinSystem = true;
    public bool enableLuckyWheel = true;
    public bool enableQuestSystem = true;
    
    private void Awake() {
        LoadGameData();
    }

    private void LoadGameData()
    {
        // A Resources path, relative to a Resources folder and written without a file extension.
        string path = "Skin Textures/game_config";

        TextAsset file = Resources.Load<TextAsset>(path);
        // JsonUtility matches JSON keys to the public fields of GameConfig.
        gameConfig = JsonUtility.FromJson<GameConfig>(file.text);
        
        Debug.Log(gameConfig.leaderboardid);
    }

    public void EnableClassicMode(bool enable)
    {
        // Turning classic mode on switches bombs off, and turning it off switches them back on.
        enableBombSystem = !enable;
        ClassicMode = enable;
    }

    public string PlayMode()
    {
        // Returns an empty string in classic mode and "Survival" otherwise.
        return ClassicMode ? string.Empty : "Survival";
    }
}
