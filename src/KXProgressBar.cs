/*
 * Sizes two NGUI sprites as a progress bar. The background width is a fraction of the width it had
 * at Awake. The energy fill width is a fraction of the current background width, minus two units
 * of padding on the left and two on the right. UIAwake records the starting widths and derives
 * both fractions from them. Sprite name changes go through Game.Singleton.
 */
using UnityEngine;

public class KXProgressBar : KXUI {

    //Bg
    public UISprite ProgressBarBg;
    public UISprite ProgressBarEnergy;

    float bgMaxWidth = 0;
    float bgWidth   = 0;
    float CurrentBgProgress;
    //Energy
    float LeftPadding = 2f;
    float RightPadding = 2f;
    float TopPadding = 2f;
    float BottomPadding = 2f;
    float EnergyWidth = 0;
    float CurrentEnergyProgress;

    protected override void UIAwake()
    {
        bgMaxWidth = ProgressBarBg.width;
        bgWidth = ProgressBarBg.width;
        EnergyWidth = ProgressBarEnergy.width;
        // Both widths come from the scene at wake, so background progress starts at 1.
        CurrentBgProgress = bgWidth / bgMaxWidth;
        CurrentEnergyProgress = EnergyWidth / bgWidth;
    }

    public void SetProgressBarBg(string spriteName)
    {
        if (ProgressBarBg != null)
        {
            Game.Singleton.SetSpriteName(ProgressBarBg, spriteName);
        }
    }

    public void SetProgressBarEnergyBg(string spriteName)
    {
        if (ProgressBarEnergy != null)
        {
            Game.Singleton.SetSpriteName(ProgressBarEnergy, spriteName);
        }
    }

    /// <summary>
    /// Sets the background by absolute width and recomputes both fractions; the cast to int
    /// truncates, so 99.7 becomes 99.
    /// </summary>
    void SetBgWidth(float v)
    {
        this.bgWidth = v;
        ProgressBarBg.width = (int)v;
        this.CurrentBgProgress = this.bgWidth / this.bgMaxWidth;
        this.CurrentEnergyProgress = this.EnergyWidth / this.bgWidth;
    }

    void SetEnergyWidth(float v)
    {
        this.EnergyWidth = v;
        ProgressBarEnergy.width = (int)v;
        this.CurrentEnergyProgress = this.EnergyWidth / this.bgWidth;
    }

    public void SetBgProgress(float p)
    {
        // Only values above 1 are clamped; values below 0 pass through unchanged.
        if (p > 1)
        {
            p = 1;
        }
        this.CurrentBgProgress = p;
        // With a maximum of 200, p = 0.5 gives width 100. The energy fill keeps its size until
        // SetEnergyProgress runs again.
        this.bgWidth = p * this.bgMaxWidth;
        ProgressBarBg.width = (int)this.bgWidth;
    }

    public void SetEnergyProgress(float p)
    {
        SetEnergyProgress(p, false);
    }

    /// <summary>
    /// When hideWhenEmpty is true, an empty bar is hidden and a non-empty one is shown again.
    /// </summary>
    public void SetEnergyProgress(float p , bool hideWhenEmpty)
    {
        if (p > 1)
        {
            p = 1;
        }
        this.CurrentEnergyProgress = p;
        // The fill is measured against the current background width, not its maximum.
        this.EnergyWidth = p * this.bgWidth;
        // With bgWidth 100 and p = 0.5, EnergyWidth is 50 and the sprite gets 50 - 2 - 2 = 46. Any
        // p at or below 0.04 leaves 4 or less, so the width is clamped to 0 and the bar counts as
        // empty.
        int energyWidth = (int)(this.EnergyWidth - this.LeftPadding - this.RightPadding);
        if (energyWidth <= 0)
        {
            energyWidth = 0;
            if (hideWhenEmpty)
            {
                ProgressBarEnergy.gameObject.SetActive(false);
            }
        }
        else 
        {
            if (hideWhenEmpty)
            {
                ProgressBarEnergy.gameObject.SetActive(true);
            }
        }
        ProgressBarEnergy.width = energyWidth;
    }

}
