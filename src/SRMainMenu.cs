/*
 * Builds and animates the title screen. Start lays out the background, title, an animated ship,
 * three buttons leading to the level, settings and about pages, and a particle system seeded with
 * 20 drifting specks. It also adds a corner label and a hidden update notice, then registers
 * HandleUpdate. Each frame, HandleUpdate moves the ship along a looping path and at random spawns
 * more specks and now and then animal sprites, all travelling right to left.
 * showUpdateClientButton reveals the notice with a given version, and releasing the notice opens a
 * download page.
 */
using System;
using UnityEngine;
using System.Text;

public class SRMainMenu : Page
{
    // Member Variables
    #region Member Variables
    private SRAnimatedSprite animatedSprite;

    private FParticleSystem spaceParticles;
    private FParticleDefinition spaceParticle;
    private FParticleDefinition animalParticle;

    /// <summary>
    /// Shared scratch color, given random channels on each addSpaceParticle call.
    /// </summary>
    private Color spaceParticleColor = new Color(1f, 1f, 1f, 1.0f);

    /// <summary>
    /// Seconds accumulated from Time.deltaTime since the first update; it drives the ship's path.
    /// </summary>
    private float animationTimer = 0.0f;

    private FButton updateClientButton;
    #endregion

    // SRMainMenu
    #region SRMainMenu
    public SRMainMenu()
    {
        this.shouldSortByZ = true;
    }

    private void showTextForCapture()
    {
        StringBuilder sb = new StringBuilder();
        sb.Append("Hug Animals\n");
        sb.Append("\n");
        sb.Append("Not Hostiles\n");
        sb.Append("\n");
        sb.Append("Hug Animals, Blast Hostiles\n");
        sb.Append("\n");

        FLabel label = new FLabel("smash_font", sb.ToString());
        label.sortZ = 3.0f;
        label.scale = 3.0f;
        this.AddChild(label);
    }

    public override void Start()
    {
        FSprite bg = new FSprite("Images/obnetix-background");
        bg.SetAnchor(0.5f, 0.5f);
        bg.sortZ = 0;
        bg.x = 0;
        bg.y = 0;
        AddChild(bg);

        FSprite titleNameSprite = new FSprite("obnetix-title-name");
        titleNameSprite.SetAnchor(0.5f, 1);
        titleNameSprite.scale = 0.5f;
        titleNameSprite.x = 0;
        titleNameSprite.y = Futile.screen.halfHeight - 10;
        titleNameSprite.sortZ = 2;
        AddChild(titleNameSprite);

        animatedSprite = new SRAnimatedSprite("obnetix-title-ship-1", 5);
        animatedSprite.AddFrame("obnetix-title-ship-2");
        animatedSprite.AddFrame("obnetix-title-ship-3");
        animatedSprite.AddFrame("obnetix-title-ship-4");
        animatedSprite.AddFrame("obnetix-title-ship-5");
        animatedSprite.AddFrame("obnetix-title-ship-6");
        animatedSprite.SetAnchor(0.5f, 0.5f);
        animatedSprite.x = 0;
        animatedSprite.y = -30;
        animatedSprite.rotation = 90;
        animatedSprite.sortZ = 3;
        AddChild(animatedSprite);

        FButton startButton = new FButton("obnetix-hud-wide-button", "obnetix-hud-wide-button", "obnetix-hud-wide-button", "obnetix-pickup");
        startButton.x = -130;
        startButton.y = -Futile.screen.halfHeight + 20;
        // The three bottom buttons share the same button and label colors and differ only in x
        // (-130, 0, 130) and in their release handler.
        startButton.SetColors(new Color(220f / 255f, 209f / 255f, 107f / 255f), new Color(59f / 255f, 35f / 255f, 86f / 255f), new Color(209 / 255f, 75 / 255f, 77 / 255f));
        startButton.SignalRelease += HandleStartButtonRelease;
        startButton.AddLabel("smash_font", "Start", Color.white);
        startButton.label.y += 1;
        startButton.label.color = new Color(220f / 255f, 209f / 255f, 107f / 255f);
        startButton.sortZ = 4;
        AddChild(startButton);

        FButton settingsButton = new FButton("obnetix-hud-wide-button", "obnetix-hud-wide-button", "obnetix-hud-wide-button", "obnetix-pickup");
        settingsButton.x = 0;
        settingsButton.y = -Futile.screen.halfHeight + 20;
        settingsButton.SetColors(new Color(220f / 255f, 209f / 255f, 107f / 255f), new Color(59f / 255f, 35f / 255f, 86f / 255f), new Color(209 / 255f, 75 / 255f, 77 / 255f));
        settingsButton.SignalRelease += HandleSettingsButtonRelease;
        settingsButton.AddLabel("smash_font", "Settings", Color.white);
        settingsButton.label.y += 1;
        settingsButton.label.color = new Color(220f / 255f, 209f / 255f, 107f / 255f);
        settingsButton.sortZ = 4;
        AddChild(settingsButton);

        FButton aboutButton = new FButton("obnetix-hud-wide-button", "obnetix-hud-wide-button", "obnetix-hud-wide-button", "obnetix-pickup");
        aboutButton.x = 130;
        aboutButton.y = -Futile.screen.halfHeight + 20;
        aboutButton.SetColors(new Color(220f / 255f, 209f / 255f, 107f / 255f), new Color(59f / 255f, 35f / 255f, 86f / 255f), new Color(209 / 255f, 75 / 255f, 77 / 255f));
        aboutButton.SignalRelease += HandleAboutButtonRelease;
        aboutButton.AddLabel("smash_font", "About", Color.white);
        aboutButton.label.y += 1;
        aboutButton.label.color = new Color(220f / 255f, 209f / 255f, 107f / 255f);
        aboutButton.sortZ = 4;
        AddChild(aboutButton);

        // Specks and animal sprites both come from this one system, created with 1000 as its
        // particle count.
        spaceParticles = new FParticleSystem(1000);
        spaceParticles.sortZ = 1;
        AddChild(spaceParticles);

        // Twenty specks are seeded at random x positions with no delay, so the field is filled
        // from the first frame instead of growing in from the right edge.
        for (int i = 0; i < 20; ++i)
        {
            addSpaceParticle(true);
        }

        FLabel versionDisplay = new FLabel("smash_font", "Dr. Spacezoo v0.2.2 - Itch");
        versionDisplay.sortZ = 13;
        versionDisplay.x = Futile.screen.halfWidth - 1;
        versionDisplay.y = -Futile.screen.halfHeight + 1;
        versionDisplay.SetAnchor(1, 0);
        AddChild(versionDisplay);

        // The update notice is created hidden here; showUpdateClientButton dereferences
        // updateClientButton, so it must not be called before Start.
        createUpdateClientButton();

        this.ListenForUpdate(this.HandleUpdate);
    }


    private void HandleStartButtonRelease(FButton button)
    {
        SRSpaceZoo.instance.changePage(PageType.LevelPage);
    }

    private void HandleSettingsButtonRelease(FButton button)
    {
        SRSpaceZoo.instance.changePage(PageType.SettingsPage);
    }

    private void HandleAboutButtonRelease(FButton button)
    {
        SRSpaceZoo.instance.changePage(PageType.AboutPage);
    }



    private void HandleUpdate()
    {
        animationTimer += Time.deltaTime;
        // x swings ±100 with a period of about 18.9 seconds, and y swings between -70 and 10 with
        // a period of about 25.1 seconds; at t=0 the ship sits at (0, -70).
        animatedSprite.x = 100.0f * Mathf.Sin(animationTimer * 0.333f);
        animatedSprite.y = -30f - (40.0f * Mathf.Cos(animationTimer * 0.25f));

        // Range(0, 3) returns 0, 1 or 2, so a speck spawns on about two frames in three.
        if (UnityEngine.Random.Range(0, 3) <= 1)
        {
            addSpaceParticle();
        }

        // Range(0, 150) returns 0 to 149, so an animal spawns with a chance of 2 in 150 per frame.
        if (UnityEngine.Random.Range(0, 150) <= 1)
        {
            addSpaceAnimal();
        }
    }

    public void addSpaceParticle(bool useRandomX = false)
    {
        // One definition is built on first use and then reset before each AddParticle.
        if (this.spaceParticle == null)
        {
            this.spaceParticle = new FParticleDefinition("obnetix-particle");
            this.spaceParticle.lifetime = 15.0f;
            this.spaceParticle.x = (Futile.screen.halfWidth + 10);
            this.spaceParticle.speedY = 0;
        }

        // Integer Range leaves out 255, so each channel lies between 0 and 254/255.
        spaceParticleColor.r = UnityEngine.Random.Range(0, 255) / 255.0f;
        spaceParticleColor.g = UnityEngine.Random.Range(0, 255) / 255.0f;
        spaceParticleColor.b = UnityEngine.Random.Range(0, 255) / 255.0f;

        this.spaceParticle.y = UnityEngine.Random.Range(-Futile.screen.halfHeight, Futile.screen.halfHeight);

        if (useRandomX)
        {
            // Seeded specks use a random x shifted 100 units to the right; spawned ones start 10
            // units past the right edge.
            this.spaceParticle.x = UnityEngine.Random.Range(-Futile.screen.halfWidth, Futile.screen.halfWidth) + 100.0f;
        }
        else
        {
            this.spaceParticle.x = (Futile.screen.halfWidth + 10);
        }

        // speedX is always negative, from 25 to 499 in size, so specks move left.
        this.spaceParticle.speedX = -UnityEngine.Random.Range(25, 500);
        this.spaceParticle.startColor = spaceParticleColor;
        this.spaceParticle.endColor = spaceParticleColor;
        // Scale follows speed: a speedX of -400 gives startScale -0.2 and endScale -0.004, so
        // faster specks start larger in magnitude and shrink more.
        this.spaceParticle.startScale = (this.spaceParticle.speedX * 0.0005f);
        this.spaceParticle.endScale = (this.spaceParticle.speedX * 0.00001f);

        if (!useRandomX)
        {
            // Only right-edge spawns get a delay, from 0 to 2.25 in quarter steps; seeded specks
            // leave delay untouched.
            this.spaceParticle.delay = UnityEngine.Random.Range(0, 10) * 0.25f;
        }

        this.spaceParticles.AddParticle(this.spaceParticle);
    }

    public void addSpaceAnimal()
    {
        // Each call adds two particles from one definition with the same y, x and speedX. The
        // first is the capsule, turning a full turn one way. The second is a randomly chosen
        // animal that gets a new start angle and turns a full turn the other way.
        if (this.animalParticle == null)
        {
            this.animalParticle = new FParticleDefinition("obnetix-animal-capsule");
        }
        else
        {
            this.animalParticle.SetElementByName("obnetix-animal-capsule");
        }

        this.animalParticle.lifetime = 15.0f;
        this.animalParticle.y = UnityEngine.Random.Range(-Futile.screen.halfHeight, Futile.screen.halfHeight);
        this.animalParticle.x = (Futile.screen.halfWidth + 10);
        this.animalParticle.speedX = -UnityEngine.Random.Range(150, 300);
        this.animalParticle.speedY = 0;
        this.animalParticle.startRotation = UnityEngine.Random.Range(0, 360);
        this.animalParticle.endRotation = this.animalParticle.startRotation + 360;
        this.spaceParticles.AddParticle(this.animalParticle);

        // Range(0, 6) returns 0 to 5, so the final else handles index 5.
        int animalIndex = UnityEngine.Random.Range(0, 6);

        if (animalIndex == 0)
        {
            this.animalParticle.SetElementByName("obnetix-animal-one");
        }
        else if (animalIndex == 1)
        {
            this.animalParticle.SetElementByName("obnetix-animal-two");
        }
        else if (animalIndex == 2)
        {
            this.animalParticle.SetElementByName("obnetix-animal-three");
        }
        else if (animalIndex == 3)
        {
            this.animalParticle.SetElementByName("obnetix-animal-four");
        }
        else if (animalIndex == 4)
        {
            this.animalParticle.SetElementByName("obnetix-animal-five");
        }
        else
        {
            this.animalParticle.SetElementByName("obnetix-animal-six");
        }

        this.animalParticle.startRotation = UnityEngine.Random.Range(0, 360);
        this.animalParticle.endRotation = this.animalParticle.startRotation - 360;
        this.animalParticle.startScale = 1;
        this.animalParticle.endScale = 1;

        this.spaceParticles.AddParticle(this.animalParticle);
    }

    public void createUpdateClientButton()
    {
        updateClientButton = new FButton("obnetix-hud-wide-tall-button", "obnetix-hud-wide-tall-button", "obnetix-hud-wide-tall-button", "obnetix-pickup");
        updateClientButton.x = 0;
        updateClientButton.y = 0;
        updateClientButton.SetColors(Color.red, Color.green, Color.white);
        updateClientButton.SignalRelease += HandleUpdateClientButtonRelease;
        updateClientButton.sortZ = 100;
        updateClientButton.AddLabel("smash_font", "Dr.Spacezoo update\nis now Available!", Color.white);
        updateClientButton.label.y = 1;
        updateClientButton.isVisible = false;
        this.AddChild(updateClientButton);
    }

    public void showUpdateClientButton(string newVersion)
    {
        // Shown only while hidden and not on the Windows or OS X web player, so a later call with
        // another version leaves the first text in place.
        if (updateClientButton.isVisible == false && 
            Application.platform != RuntimePlatform.WindowsWebPlayer &&
            Application.platform != RuntimePlatform.OSXWebPlayer)
        {
            updateClientButton.label.text = "Dr. Spacezoo v" + newVersion + "\nis now Available!";
            updateClientButton.isVisible = true;
        }
    }


    private void HandleUpdateClientButtonRelease(FButton button)
    {
        // Hands the download page address to Application.OpenURL.
        Application.OpenURL("http://game-downloads.example/#Downloads");
    }

    #endregion
}
