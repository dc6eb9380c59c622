/*
 * Draws one side of the player shape as child line renderers. setPoints centres the object between
 * two corner points and pulls each line's ends inward by an inset. setAlpha colours lines named
 * Inner from the Config.colors palette and all other lines white. The colorIndex and energized
 * setters re-run setAlpha with the last stored alpha, so recolouring does not change a fade
 * already in progress.
 */
using UnityEngine;

public class Edge : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}

    public float outerInset = 15f;
    public float innerInset = 16f;

    private int _colorIndex = 0;

    public bool energized {
        get { return _energized; }
        set {
            _energized = value;
            setAlpha(_alpha);
        }
    }

    public int colorIndex {
        get {
            return _colorIndex;
        }
        set {
            // Out-of-range indices are silently ignored, which keeps _colorIndex valid for the
            // Config.colors lookup in setAlpha.
            if (value < 0 || value >= Config.colors.Length) return;

            _colorIndex = value;
            setAlpha(_alpha);
        }
    }

    private float _alpha = 1f;
    private bool _energized = true;

    /// <summary>
    /// GetComponentInChildren returns this object's own Transform first, so the loops walk its
    /// direct children. Example: a=(0,0), b=(100,0) and an Inner inset of 16 give ends (16,0) and
    /// (84,0). Relative to the midpoint (50,0), these are stored as (-34,0) and (34,0).
    /// </summary>
    public void setPoints(Vector3 a, Vector3 b) {
        Transform edgeObj = GetComponentInChildren<Transform>();
        LineRenderer line;
        Vector3 midPoint = a + (b - a) * 0.5f;
        Vector3 newA, newB;
        float inset = 0;
        
        transform.localPosition = midPoint;

        foreach (Transform child in edgeObj) {
            line = child.gameObject.GetComponent<LineRenderer>();
            if (line) {
                inset = child.gameObject.name == "Inner" ? innerInset : outerInset;
                newA = a + (b - a) * (inset / (b - a).magnitude);
                newB = b + (a - b) * (inset / (a - b).magnitude);
                line.SetPosition(0, (newA) - midPoint);
                line.SetPosition(1, (newB) - midPoint);
            }
        }
    }

    public void setAlpha(float alpha) {
        Transform edgeObj = GetComponentInChildren<Transform>();
        LineRenderer line;
        
        Color innerColor = Config.colors[_colorIndex];
        Color outerColor = new Color(1f, 1f, 1f, alpha);

        innerColor = new Color(innerColor.r, innerColor.g, innerColor.b, alpha);
        _alpha = alpha;

        Color color;

        foreach (Transform child in edgeObj) {
            line = child.gameObject.GetComponent<LineRenderer>();

            if (line) {
                color = child.gameObject.name.Contains("Inner") ? innerColor : outerColor;
                // A de-energized edge shows every line white, which hides the palette colour of
                // its inner line.
                if (!_energized) color = outerColor;
                line.SetColors(color, color);
            }
        }
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
