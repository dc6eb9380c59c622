/*
 * Shows an integer as a row of digit sprites under the main camera. Assigning value runs layout,
 * which loads one sprite per character of the number's text at the chosen size, spaces the sprites
 * and shifts them for the alignment. setAlpha fades every child sprite, and width reports the span
 * layout computed.
 */
using UnityEngine;

public class NumericLabel : MonoBehaviour {
    private Color _color;
    private float _width;
    public enum EAlignment { LEFT, RIGHT, CENTER };
    public EAlignment alignment;
    public enum ESize { SMALL, MEDIUM, LARGE };
	public ESize size = ESize.MEDIUM;
    /// <summary>
    /// Starting at -1 makes any other first value run layout; a label created with -1 stays empty
    /// until its value changes.
    /// </summary>
    private int _value = -1;

    public Color color {
        get { return _color; }
        set { _color = value; }
    }

    public int value {
        get { return _value; }
        set {
            if (_value == value) return;
            _value = value;
            layout();
        }
    }

    public float width { get { return _width; } }

    public static GameObject Create(ESize size, EAlignment alignment, int value) {
        var go = new GameObject("label");
        go.transform.parent = Camera.main.transform;
        go.transform.localRotation = Quaternion.identity;

        var label = go.AddComponent<NumericLabel>();
        label.size = size;
        label.alignment = alignment;
        label.value = value;

        return go;
    }

    public void Awake() {
    }

    public void setAlpha(float alpha) {
        // Alpha is applied over plain white, replacing any earlier tint.
        var color = new Color(1f, 1f, 1f, alpha);

        foreach (Transform child in transform) {
            SpriteRenderer sr = child.gameObject.GetComponent<SpriteRenderer>();
            if (sr) sr.color = color;
        }
    }

    private void layout() {
        string text = string.Format("{0}", value);
        string size;

        switch(this.size) {
            case ESize.SMALL:
                size = "s";
                break;
            default:
            case ESize.MEDIUM:
                size = "m";
                break;
            case ESize.LARGE:
                size = "l";
                break;
        }


        float letterspacing = 0f;
        float firstMargin = 0f;
        float lastMargin = 0f;

        float spacing;
        // This is the gap added between neighbouring characters: 1 for small, 3 for medium and 5
        // for large.
        switch(size) {
            case "s":
                spacing = 1;
                break;
            default:
                spacing = 3;
                break;
            case "l":
                spacing = 5;
                break;
        }

        foreach (Transform child in transform) {
            Destroy (child.gameObject);
        }

        for(int i = 0; i < text.Length; i++) {
            if (i != 0) {
                letterspacing += spacing;
            }

            char letter = text[i];
            var sprite = Resources.Load<Sprite>(string.Format("numbers/{0}-{1}", size, letter));

            // Margins are half of the first and last character's scaled width. A single character
            // keeps both at 0 and sits at the origin with width 0.
            if (text.Length != 1) {
                if (i == 0) {
                    // texture.width / 5 is integer division, so a 23-pixel-wide sprite gives 4 and
                    // a half-width of 2.
                    firstMargin = sprite.texture.width / 5 * 0.5f;
                } else if (i == text.Length - 1) {
                    lastMargin = sprite.texture.width / 5 * 0.5f;
                }
            }

            if (i != 0) {
                // Adds this digit's half width before placing it and the other half after it, so
                // centres are spaced by spacing plus half of each neighbour's width.
                letterspacing += sprite.texture.width / 5 * 0.5f;
            }

            GameObject go = new GameObject("letter");
            go.AddComponent<SpriteRenderer>().sprite = sprite;
            go.GetComponent<SpriteRenderer>().sortingLayerName = "UI";
            go.transform.parent = transform;
            go.transform.localPosition = new Vector3(letterspacing, 0f, 1f);
            go.transform.localRotation = Quaternion.identity;

            if (text.Length != 1) {
                letterspacing += sprite.texture.width / 5 * 0.5f;
            }
        }

        _width = letterspacing;

        // Example: medium "12" with 20-pixel sprites has half-widths of 2, so the digits sit at 0
        // and 7 and the width is 9. CENTER shifts by -3.5, giving -3.5 and 3.5. RIGHT shifts by
        // -7, putting the last digit's centre at 0. LEFT adds 2, so the first digit starts at 0.
        foreach (Transform child in transform) {
            if (alignment == EAlignment.CENTER) {
                child.transform.localPosition += new Vector3(-(letterspacing - lastMargin) * 0.5f, 0f, 1f);
            } else if (alignment == EAlignment.RIGHT) {
                child.transform.localPosition += new Vector3(-(letterspacing - firstMargin), 0f, 1f);
            } else {
                child.transform.localPosition += new Vector3(firstMargin, 0f, 1f);
            }
        }
    }
}
