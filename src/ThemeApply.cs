/*
 * Paints three UI images with the colors and sprite of the current theme. OnEnable pulls the
 * current config from ThemeChooser, and the listener added in Start applies later
 * ThemeChangeEvents until OnDestroy removes it. Any image left unassigned is skipped.
 */
using UnityEngine;
using UnityEngine.UI;

public class ThemeApply : MonoBehaviour
{
    public Image bottomImage;
    public Image backgroundGradient;
    public Image scoreBg;

    private void Start()
    {
        // The check keeps a second registration from applying each theme change twice.
        if (!EventManager.Instance.IsListenerRegisted<ThemeChangeEvent>(OnThemeChange))
        {
            EventManager.Instance.AddListener<ThemeChangeEvent>(OnThemeChange);
        }
    }

    private void OnEnable()
    {
        var currentThemeConfig = ThemeChooser.Instance.GetCurrent();
        ApplyTheme(currentThemeConfig);
    }

    private void OnThemeChange(ThemeChangeEvent eventparam)
    {
        ApplyTheme(eventparam.themeConfig);
    }

    private void ApplyTheme(ThemeConfig themeConfig)
    {
        // ThemeChooser returns null when no configs were set up, so this leaves the images
        // unchanged.
        if(themeConfig == null)
            return;
        // The sprite is replaced only when the theme supplies one.
        if (bottomImage && themeConfig.bottomSprite)
        {
            bottomImage.sprite = themeConfig.bottomSprite;
        }

        if (scoreBg)
        {
            scoreBg.color = themeConfig.bgScoreColor;
        }

        if (backgroundGradient)
        {
            var gradientMaterial = backgroundGradient.GetComponent<Image>().material;
            // The gradient shader takes the top color as _Color2 and the bottom color as _Color.
            gradientMaterial.SetColor ("_Color2", themeConfig.topColor);
            gradientMaterial.SetColor ("_Color", themeConfig.bottomColor);
        }
    }

    private void OnDestroy()
    {
        EventManager.Instance.RemoveListener<ThemeChangeEvent>(OnThemeChange);
    }
}
