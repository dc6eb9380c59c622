/*
 * Creates camera-parented sprite buttons with a normal and a pressed sprite, and hit-tests touches
 * against each button's screen rectangle. Create attaches the Button and a SpriteRenderer on the
 * "UI" sorting layer, then calls Init to show the normal sprite. Callers pass touches to
 * CheckTouch, which shows the pressed sprite while the touch is inside and reports a press only on
 * TouchPhase.Ended inside; ReleaseTouch restores the normal sprite.
 */
using UnityEngine;
using System;

public class Button: MonoBehaviour {
    public Sprite sprite;
    public Sprite activeSprite;
    public int id;

    public static GameObject Create (Sprite sprite, Sprite activeSprite) {
        GameObject obj = new GameObject ("button");
        obj.transform.parent = Camera.main.transform;
        obj.transform.localRotation = Quaternion.identity;
        Button c = obj.AddComponent <Button> ();
        c.sprite = sprite;
        c.activeSprite = activeSprite;
        obj.AddComponent < SpriteRenderer > ();
        obj.GetComponent < SpriteRenderer > ().sortingLayerName = "UI";
        c.Init ();
        return obj;
    }
    
    public void Init () {
        gameObject.GetComponent < SpriteRenderer > ().sprite = sprite;
    }
    
    public void ReleaseTouch () {
        gameObject.GetComponent < SpriteRenderer > ().sprite = sprite;
    }
    
    public bool CheckTouch (int x, int y, TouchPhase phase) {
        bool contains = false;
        float w = sprite.bounds.extents.x * 2;
        float h = sprite.bounds.extents.y * 2;
        // localPosition is treated as an offset from the screen centre in Config's scaled units,
        // so with screenWidth 320, x 0 and w 40 the left edge is 140.
        Rect area = new Rect (
                        Config.screenWidth * 0.5f + transform.localPosition.x - w * 0.5f,
                        Config.screenHeight * 0.5f + transform.localPosition.y - h * 0.5f,
                        w, h
                    );
        if (area.Contains (new Vector2 (x, y))) {
            contains = true;
        }
        
        gameObject.GetComponent < SpriteRenderer > ().sprite = contains ? activeSprite : sprite;

        return ((phase == TouchPhase.Ended) && contains);
    }
}
