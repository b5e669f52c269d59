/*
 * Draws a fading line behind a game object by keeping its last positions and redrawing a line
 * through them every frame. Create adds the component, then init must supply the followed object
 * and the container, and activateTrail adds the sprite to that container. While the trail is
 * active, each Update pushes the object's position to the front of the list. After
 * deactivateTrail, each Update drops the oldest point until the fade timer runs out, and then
 * removeTrail clears everything.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrailComponent : MonoBehaviour
{
    private bool trailActive = false;
    private SRTrailSprite trailSprite = new SRTrailSprite("obnetix-trail-particle");
    private List<UnityEngine.Vector2> trailList = new List<UnityEngine.Vector2>();
    private int trailListSize = 20;
    private int trailWidth = 5;
    private float trailFadeTime = 0f;
    private FContainer layerContainer;
    private GameObject trailGameObject;

    public static TrailComponent Create(GameObject gameObject)
    {
        TrailComponent component = gameObject.AddComponent<TrailComponent>();
        return component;
    }

    public void init(GameObject parentGO, FContainer objectLayerContainer, int newTrailWidth = 4, int newTrailListSize = 20)
    {
        this.trailGameObject = parentGO;
        this.layerContainer = objectLayerContainer;
        this.trailListSize = newTrailListSize;
        this.trailWidth = newTrailWidth;

        this.trailActive = false;
        this.trailSprite.sortZ = 9f;
    }

    public void activateTrail()
    {
        this.trailActive = true;
        this.trailFadeTime = 1f;
        this.layerContainer.AddChild(this.trailSprite);
    }
    public void deactivateTrail()
    {
        this.trailActive = false;
        this.trailFadeTime = 1f;
        this.trailGameObject.SetActive(true);
    }

    private void removeTrail()
    {
        this.trailSprite.RemoveFromContainer();
        this.trailGameObject.SetActive(false);
        this.trailList.Clear();
        this.trailFadeTime = 0;
    }

    // Update is called once per frame
    void Update()
    {
        if (trailActive)
        {
            addTrailPoint(trailGameObject.transform.position * FPhysics.METERS_TO_POINTS);
        }
        else if (this.trailFadeTime > 0)
        {
            // The fade lasts about one second of deltaTime, but points go one per frame, so 20
            // points at 60 frames a second are gone after a third of a second; the sprite is
            // removed only when the timer ends.
            this.trailFadeTime -= Time.deltaTime;
            if (trailList.Count > 0)
            {
                trailList.RemoveAt(trailList.Count - 1);
                updateTrail();
            }
            if (this.trailFadeTime <= 0)
            {
                removeTrail();
            }
        }
    }

    //trail
    private void addTrailPoint(UnityEngine.Vector2 newPos)
    {
        // Dropping the last element before inserting at 0 caps the list at trailListSize and keeps
        // the newest point first.
        if (this.trailList.Count >= this.trailListSize)
        {
            this.trailList.RemoveAt(trailList.Count - 1);
        }
        this.trailList.Insert(0, newPos);

        updateTrail();

    }

    private void updateTrail()
    {
        this.trailSprite.Clear();

        this.trailSprite.SetLineThickness(this.trailWidth);
        this.trailSprite.SetLineColor(new Color(1f, 1f, 1f, 0.6f));

        for (int i = 0; i < this.trailList.Count; i++)
        {
            UnityEngine.Vector2 vec = this.trailList[i];
            if (i == 0)
            {
                this.trailSprite.MoveTo(vec.x, vec.y);
            }
            else
            {
                this.trailSprite.LineTo(vec.x, vec.y);
            }
        }

        this.trailSprite.Flush();
    }
}
