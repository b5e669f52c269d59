/*
 * Drives one shared camera. Each updateCamera call moves the Futile stage to follow the player
 * with a clamped look-ahead offset. It then sets the orthographic size from a 60-sample rolling
 * average of a speed-based target, or of a growing victory zoom, and finally decays any screen
 * shake. Shake state is shared by addShake, update and stop, and the contrast effect's intensity
 * follows strong shakes. setTargets must run before updateCamera, because moving reads the game
 * node's player and shaking writes to the camera node and the contrast component.
 */
using System;
using UnityEngine;

public class SRCamera
{
    private static SRCamera instance;

    private FNode cameraNode;
    private SRSpaceZooGame gameNode;

    /// <summary>
    /// Smooths zoom changes over the last 60 target sizes. setInitialZoom fills every slot so that
    /// the average starts at the given size.
    /// </summary>
    private RollingAverageFloat averageCameraSize = new RollingAverageFloat(0,60);
    /// <summary>
    /// duration and amplitude hold a shake's starting values, and the current fields hold its
    /// decaying remainder.
    /// </summary>
    private float duration = 0;
    private float currentDuration = 0;
    private float amplitude = 0;
    private float currentAmplitude = 0;

    /// <summary>
    /// Extra size added each frame during the victory zoom. It starts at 1 after a reset.
    /// </summary>
    private float zoomOut = 1;
    private ContrastEnhance contrastEnhance;

    private bool cameraMoveEnabled = true;

    private bool screenshakeEnabled = true;

    private SRCamera() {    }

    public static SRCamera Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new SRCamera();
            }
            return instance;
        }
    }

    public void resetCamera()
    {
        this.stop();
        Futile.stage.SetPosition(0, 0);
        averageCameraSize.reset();
        Futile.instance.camera.orthographicSize = 180;
        Futile.instance.camera.depth = 2;
        zoomOut = 1;
        cameraMoveEnabled = true;
        restartContrastShader();
        this.screenshakeEnabled = SRPlayerSaveData.getPreferenceBool("preferenceScreenshake");
    }

    public void restartContrastShader()
    {
        // Replacing the component instead of adding another keeps resets from stacking effects.
        // Intensity 0 keeps the flash invisible until a strong shake.
        UnityEngine.Object.Destroy(Futile.instance.camera.gameObject.GetComponent<ContrastEnhance>());
        this.contrastEnhance = Futile.instance.camera.gameObject.AddComponent<ContrastEnhance>();
        this.contrastEnhance.intensity = 0;
        this.contrastEnhance.threshhold = 0.05f;
        this.contrastEnhance.blurSpread = 4;
        this.contrastEnhance.separableBlurShader = Shader.Find("Hidden/SeparableBlur");
        this.contrastEnhance.contrastCompositeShader = Shader.Find("Hidden/ContrastComposite");
    }

    public void setTargets(FNode newTargetNode, SRSpaceZooGame newGameNode)
    {
        this.cameraNode = newTargetNode;
        this.gameNode = newGameNode;
        resetCamera();
        stop();
    }

    public void setInitialZoom(float initalCameraSize)
    {
        for (int i = 0; i < 60; i++)
        {
            averageCameraSize.add(initalCameraSize);
        }
        Futile.instance.camera.orthographicSize = initalCameraSize;
    }

    public void updateCamera(float dt, Vector2 sourcePosition, Vector2 destinationPosition, bool zoomOutVictory = false)
    {
        if (cameraMoveEnabled)
        {
            moveCamera(sourcePosition, destinationPosition);
        }
        if (!zoomOutVictory)
        {
            zoomCamera();
        }
        else
        {
            zoomOutCamera();
        }
        this.update(dt);
    }

    private void moveCamera(Vector2 sourcePosition, Vector2 destinationPosition)
    {
        sourcePosition *= 1;
        destinationPosition *= 1;
        // Negating the player position puts the player at the screen origin before the look-ahead
        // shift.
        Vector2 newPosition = new Vector2(-gameNode.player.x, -gameNode.player.y);

        // Clamps the look-ahead to ±halfWidth and ±1.6·halfHeight. With halfWidth 480, a target x
        // of 1000 becomes 480, and the 0.6 factor then shifts the stage by 288.
        if (destinationPosition.x > Futile.screen.halfWidth)
        {
            destinationPosition.x = Futile.screen.halfWidth;
        }
        else if (destinationPosition.x < -Futile.screen.halfWidth)
        {
            destinationPosition.x = -Futile.screen.halfWidth;
        }
        if (destinationPosition.y > 1.6f * Futile.screen.halfHeight)
        {
            destinationPosition.y = 1.6f * Futile.screen.halfHeight;
        }
        else if (destinationPosition.y < 1.6f * -Futile.screen.halfHeight)
        {
            destinationPosition.y = 1.6f * -Futile.screen.halfHeight;
        }

        newPosition -= 0.6f * destinationPosition;
        // Caps each step at e^(3+3v): about 20 units at speed 0, and about 403 at speed 1, so
        // faster ships let the view catch up sooner.
        newPosition = Vector2.MoveTowards(sourcePosition, newPosition, Mathf.Exp(3 + 3 * gameNode.player.getVelocityMagnitude()));
        newPosition *= 1;
        Futile.stage.SetPosition(newPosition.x, newPosition.y);
    }

    private void zoomCamera()
    {
        float playerVelocityMagnitude = gameNode.player.getVelocityMagnitude();

        //Scale the velocityMagnitude that we will use to zoom the camera out
        if (playerVelocityMagnitude > 0.1f)
        {
            playerVelocityMagnitude = 0.1f;
        }
        // Speed is capped at 0.1, so the target size spans 100 to 140. Speed 0.05 gives 120.
        float newCameraSize = 100 + playerVelocityMagnitude * 400;
        if (newCameraSize > 360)
        {
            newCameraSize = 360;
        }
        averageCameraSize.add(newCameraSize);

        //Finally add a random amount of shaking:
        Futile.instance.camera.orthographicSize = averageCameraSize.getAverage() + .25f * UnityEngine.Random.Range(-currentAmplitude, currentAmplitude);
    }

    private void zoomOutCamera()
    {
        // zoomOut grows by 1.5 per call until it passes 300 after about 200 calls (301). Then it
        // is multiplied by 100, giving 30100, and the next call gives about 3,010,150, which stops
        // further growth.
        if (zoomOut < 40000)
        {
            zoomOut += 1.5f;
            if (zoomOut > 300)
            {
                zoomOut *= 100;
            }
        }
        float newZoom = averageCameraSize.getAverage() + zoomOut;
        // Reaching the 40000 cap also freezes stage movement. The average then climbs to the cap
        // over 60 calls.
        if (newZoom > 40000)
        {
            newZoom = 40000;
            cameraMoveEnabled = false;
        }
        averageCameraSize.add(newZoom);

        Futile.instance.camera.orthographicSize = averageCameraSize.getAverage();
    }

    public void addShake(float newDuration, float newAmplitude)
    {
        if (screenshakeEnabled)
        {
            // Duration and amplitude are compared separately, and only larger values replace them,
            // so a weak hit never cuts short a stronger shake.
            if (newDuration >= this.currentDuration)
            {
                this.duration = newDuration;
                this.currentDuration = newDuration;
            }
            if (newAmplitude >= this.currentAmplitude)
            {
                this.amplitude = newAmplitude;
                this.currentAmplitude = newAmplitude;
            }
            // Only shakes of amplitude 5 or more flash the contrast effect, and the flash starts
            // at the stronger shake's amplitude.
            if (newAmplitude >= 5)
            {
                this.contrastEnhance.intensity = this.currentAmplitude;
            }
        }
    }

    public void update(float dt)
    {
        // An idle shake goes straight to stop and clears the flash.
        this.currentDuration -= dt;
        if (this.currentDuration <= 0)
        {
            this.stop();
            this.contrastEnhance.intensity = 0;
            return;
        }
        // Amplitude falls linearly: amplitude 10 over 1 second is 5 with 0.5 seconds left. The
        // flash fades by 10% per call.
        this.currentAmplitude = this.amplitude * this.currentDuration / this.duration;
        this.cameraNode.x += UnityEngine.Random.Range(-currentAmplitude, currentAmplitude);
        this.cameraNode.y += UnityEngine.Random.Range(-currentAmplitude, currentAmplitude);
        this.contrastEnhance.intensity *= 0.9f;
    }

    /// <summary>
    /// Zeroes the shake but leaves the flash intensity as it is.
    /// </summary>
    public void stop()
    {
        this.duration = 0;
        this.currentDuration = 0;
        this.amplitude = 0;
        this.currentAmplitude = 0;
    }
}
