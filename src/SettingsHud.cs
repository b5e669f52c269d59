/*
 * Builds the settings panel: four toggles and two volume sliders, one per row, each with a label
 * to its left. Every control is given a preference key name, and the panel keeps no state of its
 * own beyond its background. Rows are placed downwards from the top of the background, 25 points
 * apart.
 */
using UnityEngine;

public class SettingsHud : FContainer
{
    public FSprite hudBackground;

    public SettingsHud()
    {
        // Z sorting draws the controls at sortZ 3 above the background at 1.
        this.shouldSortByZ = true;

        this.hudBackground = new FSprite("obnetix-settings-hud");
        this.hudBackground.sortZ = 1;
        this.AddChild(this.hudBackground);

        showSettings();
    }

    private void showSettings()
    {
        float changeY = 0;
        // The first row sits 12 points below the background's top edge; with a height of 200, the
        // six rows land at y 88, 63, 38, 13, -12 and -37.
        int startY = (int)(hudBackground.height * 0.5f) - 12;
        int incrementY = -25;

        // Labels are right-anchored at x 28 and controls are placed at x 42, so every label ends
        // just left of its control whatever the length of its text.
        int startX = 28;
        int startInputX = 42;

        FLabel labelScreenshake = new FLabel("smash_font", "Screenshake and\nOptical Boom Blaster (tm)");
        labelScreenshake.sortZ = 3;
        labelScreenshake.x = startX;
        // Labels sit 2 points above their control's row, and the 0.5 vertical anchor keeps
        // two-line labels centred on that row.
        labelScreenshake.y = changeY * incrementY + startY + 2;
        labelScreenshake.SetAnchor(1f, 0.5f);
        AddChild(labelScreenshake);

        SRCheckbox itemScreenshake = new SRCheckbox("obnetix-dialog-button", "obnetix-select", "preferenceScreenshake");
        // The three colors are built from byte values divided by 255, giving the 0 to 1 channels
        // that Color expects. The same three are reused for every checkbox here and for the
        // leaderboard button on the scores panel.
        itemScreenshake.SetColors(new Color(0xDC / 255f, 0xD1 / 255f, 0x6B / 255f, 1f), new Color(0x3B / 255f, 0x23 / 255f, 0x56 / 255f, 1f), new Color(0xD1 / 255f, 0x4B / 255f, 0x4D / 255f, 1f));
        itemScreenshake.sortZ = 3;
        itemScreenshake.x = startInputX;
        itemScreenshake.y = changeY * incrementY + startY;
        AddChild(itemScreenshake);

        // Each row must bump changeY after its control is added; otherwise the next label and
        // control overlap this one.
        changeY += 1;

        FLabel labelStatistics = new FLabel("smash_font", "High Scores & Statistics");
        labelStatistics.sortZ = 3;
        labelStatistics.x = startX;
        labelStatistics.y = changeY * incrementY + startY + 2;
        labelStatistics.SetAnchor(1f, 0.5f);
        AddChild(labelStatistics);

        SRCheckbox itemStatistics = new SRCheckbox("obnetix-dialog-button", "obnetix-select", "preferenceStatistics");
        itemStatistics.SetColors(new Color(0xDC / 255f, 0xD1 / 255f, 0x6B / 255f, 1f), new Color(0x3B / 255f, 0x23 / 255f, 0x56 / 255f, 1f), new Color(0xD1 / 255f, 0x4B / 255f, 0x4D / 255f, 1f));
        itemStatistics.sortZ = 3;
        itemStatistics.x = startInputX;
        itemStatistics.y = changeY * incrementY + startY;
        AddChild(itemStatistics);

        changeY += 1;

        FLabel labelRelative = new FLabel("smash_font", "Relative/Facing Movement");
        labelRelative.sortZ = 3;
        labelRelative.x = startX;
        labelRelative.y = changeY * incrementY + startY + 2;
        labelRelative.SetAnchor(1f, 0.5f);
        AddChild(labelRelative);

        SRCheckbox itemRelative = new SRCheckbox("obnetix-dialog-button", "obnetix-select", "preferenceRelativeControls");
        itemRelative.SetColors(new Color(0xDC / 255f, 0xD1 / 255f, 0x6B / 255f, 1f), new Color(0x3B / 255f, 0x23 / 255f, 0x56 / 255f, 1f), new Color(0xD1 / 255f, 0x4B / 255f, 0x4D / 255f, 1f));
        itemRelative.sortZ = 3;
        itemRelative.x = startInputX;
        itemRelative.y = changeY * incrementY + startY;
        AddChild(itemRelative);

        changeY += 1;

        FLabel labelJoystick = new FLabel("smash_font", "Twin Stick-Joystick\n(Experimental)");
        labelJoystick.sortZ = 3;
        labelJoystick.x = startX;
        labelJoystick.y = changeY * incrementY + startY + 2;
        labelJoystick.SetAnchor(1f, 0.5f);
        AddChild(labelJoystick);

        SRCheckbox itemJoystick = new SRCheckbox("obnetix-dialog-button", "obnetix-select", "preferenceUseJoystick");
        itemJoystick.SetColors(new Color(0xDC / 255f, 0xD1 / 255f, 0x6B / 255f, 1f), new Color(0x3B / 255f, 0x23 / 255f, 0x56 / 255f, 1f), new Color(0xD1 / 255f, 0x4B / 255f, 0x4D / 255f, 1f));
        itemJoystick.sortZ = 3;
        itemJoystick.x = startInputX;
        itemJoystick.y = changeY * incrementY + startY;
        AddChild(itemJoystick);

        changeY += 1;

        FLabel labelSoundVolume = new FLabel("smash_font", "Sound Volume");
        labelSoundVolume.sortZ = 3;
        labelSoundVolume.x = startX;
        labelSoundVolume.y = changeY * incrementY + startY + 2;
        labelSoundVolume.SetAnchor(1f, 0.5f);
        AddChild(labelSoundVolume);

        SRSlider itemSoundVolume = new SRSlider(0, 11, "obnetix-dialog-button", "obnetix-select", "preferenceSoundVolume");
        itemSoundVolume.sortZ = 3;
        itemSoundVolume.x = startInputX;
        itemSoundVolume.y = changeY * incrementY + startY;
        AddChild(itemSoundVolume);

        // A new setting needs another label and control pair followed by this increment; a seventh
        // row would sit at startY minus 150.
        changeY += 1;

        FLabel labelMusicVolume = new FLabel("smash_font", "Music Volume");
        labelMusicVolume.sortZ = 3;
        labelMusicVolume.x = startX;
        labelMusicVolume.y = changeY * incrementY + startY + 2;
        labelMusicVolume.SetAnchor(1f, 0.5f);
        AddChild(labelMusicVolume);

        SRSlider itemMusicVolume = new SRSlider(0, 11, "obnetix-dialog-button", "obnetix-select", "preferenceMusicVolume");
        itemMusicVolume.sortZ = 3;
        itemMusicVolume.x = startInputX;
        itemMusicVolume.y = changeY * incrementY + startY;
        AddChild(itemMusicVolume);
    }
}
