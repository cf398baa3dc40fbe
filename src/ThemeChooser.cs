/*
 * Keeps a set of theme configs keyed by Theme, restores the last chosen theme from PlayerPrefs in
 * Awake and saves each new choice. SwitchTheme stores the config, persists its name and raises
 * ThemeChangeEvent so listeners recolor themselves. Switching by position or with Next wraps
 * around the configured array.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ThemeChangeEvent : IEventParameterBase
{
    public ThemeConfig themeConfig;
}

[Serializable]
public class ThemeConfig
{
    public Theme theme;
    public Color topColor;
    public Color bottomColor;
    public Color bgScoreColor;
    public Sprite bottomSprite;
}
public class ThemeChooser : SingletonBehaviour<ThemeChooser>
{
    public ThemeConfig[] themeConfigs;
    private ThemeConfig currentThemeConfig;
    private readonly Dictionary<Theme,ThemeConfig> themeDictionary = new Dictionary<Theme, ThemeConfig>();

    public Theme defaultTheme = Theme.DARK;

    private void Awake()
    {
        // With no configs the dictionary stays empty and GetCurrent returns null.
        if(themeConfigs == null || themeConfigs.Length <= 0)
            return;
        themeDictionary.Clear();
        foreach (var themeConfig in themeConfigs)
        {
            // Add throws when two configs share a Theme.
            themeDictionary.Add(themeConfig.theme,themeConfig);
        }
        
        var curTheme = PlayerPrefs.GetString("current_theme", defaultTheme.ToString());
        // Enum.Parse throws if the saved string names no Theme, and the lookup below throws if
        // that theme has no config.
        Theme savedTheme = (Theme)Enum.Parse(typeof(Theme), curTheme); 
        currentThemeConfig = themeDictionary[savedTheme];
    }

    public void SwitchTheme(Theme theme)
    {
        if(themeDictionary == null || themeDictionary.Count <= 0)
            return;
        var tConfig = themeDictionary[theme];
        if(tConfig == null)
            return;
        
        currentThemeConfig = tConfig;
        PlayerPrefs.SetString("current_theme", currentThemeConfig.theme.ToString());
        Debug.Log("switch theme = " + currentThemeConfig.theme);
        var param = new ThemeChangeEvent()
        {
            themeConfig = currentThemeConfig
        };
        EventManager.Instance.TriggerEvent(param);
    }

    public void SwitchTheme(int position)
    {
        // The modulo wraps the index: with 3 configs, position 3 picks index 0.
        var newTheme = themeConfigs[position % themeConfigs.Length];
        SwitchTheme(newTheme.theme);
    }

    public void Next()
    {
        // IndexOf gives -1 when the current config is not in the array, so Next then picks index
        // 0.
        var curIndex = Array.IndexOf(themeConfigs, currentThemeConfig);
        SwitchTheme(curIndex+1);
    }

    public ThemeConfig GetCurrent()
    {
        return currentThemeConfig;
    }
}
