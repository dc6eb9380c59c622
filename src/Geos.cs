/*
 * Animates the player shape as four corner sprites and two edges on opposite sides, turned as a
 * whole toward angle. Transform runs DoTransform, which fades the edges out, spins the corners
 * into the centre, places them for a 4, 6 or 8-gon, spins them back out and fades the edges in.
 * Each phase takes a quarter of TRANSFORM_DURATION. Game waits on isTransforming before spawning
 * and sets colorIndex and type from each target to choose which edges glow.
 */
using UnityEngine;
using System.Collections;

public class Geos : MonoBehaviour {
    public const float EDGE_ALPHA_ACTIVE = 1f;
    public const float EDGE_ALPHA_INACTIVE = 0.25f;
    public const float EDGE_FADE_DURATION = 0.6f;
    public static int RADIUS = 140;
    public static float TRANSFORM_DURATION = 2.5f;
    public static float TRANSFORM_ROTATION = 90f;
    public static float ROTATE_DURATION = 0.1f;

    private static Texture2D texture;
    private static Sprite sprite;

    public int initialCorners = 4;

    private int _shape = 4;
    public float sideLength = 0f;
    public float height = 0f;
    public float step = 0f;

    public int _colorIndex = -1;
    public int colorIndex {
        get { return _colorIndex; }
        set {
            if (_colorIndex == value) return;

            _colorIndex = value;
            foreach (GameObject edgeObj in edges) {
                Edge edge = edgeObj.GetComponent<Edge>();
                edge.colorIndex = value;
            } 
        }
    }

    /// <summary>
    /// Edges holding the current colour index are energized, except that for HALF each matching
    /// edge after the first is de-energized. When both edges hold that index, a HALF target lights
    /// only edges[0].
    /// </summary>
    public ERectyType type {
        set {
            Edge edge;
            bool hit = false;

            for (int i = 0; i < edges.Length; i++) {
                edge = edges[i].GetComponent<Edge>();
                if (edge.colorIndex == _colorIndex) {
                    if (value == ERectyType.HALF && hit) {
                        edge.energized = false;
                    } else {
                        edge.energized = true;
                    }
                    hit = true;
                } else {
                    edge.energized = true;
                }
            }
        }
    }

    public float angle = 0f;
    
    private GameObject[] corners = new GameObject[0];
    private GameObject[] edges = new GameObject[0];

    private bool _isTransforming = false;
    public bool isTransforming {
        get { return _isTransforming; }
    }

    private static void loadResources() {
        // The texture and sprite are static, so they are built once and shared by every Geos; the
        // sprite has a centred pivot and 4 pixels per unit.
        if (texture && sprite) return;

        texture = Resources.Load("orb-container") as Texture2D;
        sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 4f);
    }

    public static GameObject create(int numCorners) {
        // Start runs after Instantiate returns, so the initialCorners set here is what Start
        // passes to Transform. Parenting to the main camera keeps the shape 5 units in front of
        // it.
        GameObject go = Instantiate(Resources.Load("Geos")) as GameObject;
        go.GetComponent<Geos>().initialCorners = numCorners;
        go.transform.parent = Camera.main.transform;
        go.transform.localPosition = new Vector3(0f, 0f, 5f);
                
        return go;
    }

    public int cornerCount {
        get { return _shape; }
    }

    private IEnumerator DoTransform(int shape, float delay = 0f) {
        _shape = shape;

        float t = 0;
        float p = 0;

        // Every shape has exactly four corners and two edges; only their positions change between
        // 4, 6 and 8 corners.
        GameObject[] newCorners = new GameObject[4];
        GameObject[] newEdges = new GameObject[2];
        Vector3 v = Vector3.zero;

        GameObject corner;

        _isTransforming = true;

        loadResources();

        if (delay > 0) yield return new WaitForSeconds(delay);

        // The first transform has no edges yet, so it skips the fade-out.
        if (edges.Length > 0) {
            while (t < TRANSFORM_DURATION * 0.25f) {
                t += Time.deltaTime;

                p = Mathf.Clamp(1 - t / (TRANSFORM_DURATION * 0.25f), 0f, 1f);

                for (int i = 0; i < edges.Length; i++) {
                    Edge edge = edges[i].GetComponent<Edge>();
                    edge.setAlpha(p * EDGE_ALPHA_ACTIVE);
                }
                
                yield return null;
            }
        }

        // The colorIndex setter returns early on an unchanged value, so clearing it to -1 lets the
        // next target's colour reach the new edges even if it repeats.
        _colorIndex = -1;

        if (corners.Length > 0) {
            Vector3[] targets = new Vector3[corners.Length];
            for (int i = 0; i < corners.Length; i++) {
                corner = corners[i];
                targets[i] = corner.transform.localPosition;
            }

            t = 0;
            while (t < TRANSFORM_DURATION * 0.25f) {
                t += Time.deltaTime;

                p = Mathf.Clamp(t / (TRANSFORM_DURATION * 0.25f), 0f, 1f);
                Quaternion q = Quaternion.AngleAxis(p * TRANSFORM_ROTATION, Vector3.forward);

                for (int i = 0; i < corners.Length; i++) {
                    corner = corners[i];
                    // Corners shrink toward the centre while turning up to TRANSFORM_ROTATION
                    // degrees. At p = 0.5, a corner is at half distance and, with the default 90,
                    // turned 45°.
                    corner.transform.localPosition = q * targets[i] * (1 - p);
                }

                yield return null;
            }
        }
        
        Vector3[] cornerTargets = new Vector3[4];

        angle = 0f;
        // Integer division gives 90°, 60° and 45° for 4, 6 and 8 corners, the turn each Rotate
        // call makes.
        step = 360 / shape;

        for (int i = 0; i < 4; i++) {
            // Existing corners and edges are reused; on the first transform this creates corners
            // 0-3 and one edge per even corner.
            if (i < corners.Length) {
                newCorners[i] = corners[i];
                newEdges[i / 2] = edges[i / 2];
            } else {
                corner = new GameObject("corner" + i);
                corner.AddComponent<SpriteRenderer>().sprite = sprite;
                corner.transform.parent = transform;
                corner.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1f);

                newCorners[i] = corner;

                if (i % 2 == 0) {
                    GameObject edge = Instantiate(Resources.Load("Edge"), Vector3.zero, Quaternion.identity) as GameObject;
                    edge.transform.parent = transform;
                    edge.transform.localRotation = Quaternion.identity;

                    newEdges[i / 2] = edge;
                }
            }

            if (i % 2 == 0) {
                newEdges[i / 2].GetComponent<Edge>().setAlpha(0f);
                newEdges[i / 2].GetComponent<Edge>().energized = false;
                // i is even here, so each edge starts invisible, de-energized and on palette index
                // 0 until the fade-in and the next target set it.
                newEdges[i / 2].GetComponent<Edge>().colorIndex = i % 2;
            }
            
            if (shape == 4) {
                // Square: a side of sqrt(2)·R puts each corner at distance R. With R = 85, the
                // side is about 120.2 and the corners sit at ±60.1.
                sideLength = Mathf.Sqrt(RADIUS*RADIUS + RADIUS*RADIUS);
                height = sideLength;

                switch (i) {
                    case 0:
                        v = new Vector3(-sideLength * 0.5f, sideLength * 0.5f);
                        break;
                    case 1:
                        v = new Vector3(sideLength * 0.5f, sideLength * 0.5f);
                        break;
                    case 2:
                        v = new Vector3(sideLength * 0.5f, -sideLength * 0.5f);
                        break;
                    case 3:
                        v = new Vector3(-sideLength * 0.5f, -sideLength * 0.5f);
                        break;
                }
            } else if (shape == 6) {
                // Hexagon: rotating (±R, 0) by ±60° gives (±R/2, ±R·sqrt(3)/2). Corners 0-1 form
                // the top side and 2-3 the bottom, each of length R, and the two sides are
                // R·sqrt(3) apart.
                sideLength = RADIUS;
                height = sideLength * Mathf.Sqrt(3);

                switch (i) {
                    case 0:
                        Quaternion q = Quaternion.AngleAxis(-60f, Vector3.forward);
                        v = q * new Vector3(-RADIUS, 0f);
                        break;
                    case 1:
                        q = Quaternion.AngleAxis(60f, Vector3.forward);
                        v = q * new Vector3(RADIUS, 0f);
                        break;
                    case 2:
                        q = Quaternion.AngleAxis(-60f, Vector3.forward);
                        v = q * new Vector3(RADIUS, 0f);
                        break;
                    case 3:
                        q = Quaternion.AngleAxis(60f, Vector3.forward);
                        v = q * new Vector3(-RADIUS, 0f);
                        break;
                }
            } else if (shape == 8) {
                // Octagon: the rotations give (∓0.383R, ±0.924R), so each edge is a top or bottom
                // side about 0.765R long, and the two sides are 1.848R apart.
                sideLength = RADIUS * (2 / Mathf.Sqrt(4 + 2 * Mathf.Sqrt(2)));
                height = sideLength * (1 + Mathf.Sqrt(2));

                switch (i) {
                    case 0:
                        Quaternion q = Quaternion.AngleAxis(22.5f, Vector3.forward);
                        v = q * new Vector3(0, RADIUS);
                        break;
                    case 1:
                        q = Quaternion.AngleAxis(67.5f, Vector3.forward);
                        v = q * new Vector3(RADIUS, 0);
                        break;
                    case 2:
                        q = Quaternion.AngleAxis(22.5f, Vector3.forward);
                        v = q * new Vector3(0, -RADIUS);
                        break;
                    case 3:
                        q = Quaternion.AngleAxis(67.5f, Vector3.forward);
                        v = q * new Vector3(-RADIUS, 0);
                        break;
                }
            }

            cornerTargets[i] = v;
        }

        // Edges join corners 0-1 and 2-3 in local space; they are placed before the corners
        // expand, so the lines fade in at their final position.
        newEdges[0].GetComponent<Edge>().setPoints(cornerTargets[0], cornerTargets[1]);
        newEdges[1].GetComponent<Edge>().setPoints(cornerTargets[2], cornerTargets[3]);
        corners = newCorners;
        edges = newEdges;

        t = 0;
        while (t < TRANSFORM_DURATION * 0.25f) {
            t += Time.deltaTime;

            p = Mathf.Clamp(t / (TRANSFORM_DURATION * 0.25f), 0f, 1f);
            Quaternion q = Quaternion.AngleAxis((1-p) * TRANSFORM_ROTATION, Vector3.forward);

            for (int i = 0; i < corners.Length; i++) {
                corner = corners[i];
                corner.transform.localPosition = q * cornerTargets[i] * (p);
            }

            yield return null;
        }

        t = 0f;
        while (t < TRANSFORM_DURATION * 0.25f) {
            t += Time.deltaTime;

            p = Mathf.Clamp(t / (TRANSFORM_DURATION * 0.25f), 0f, 1f);

           for (int i = 0; i < edges.Length; i++) {
                Edge edge = edges[i].GetComponent<Edge>();
                edge.setAlpha(p * EDGE_ALPHA_ACTIVE);
            }
            
            yield return null;
        }

        _isTransforming = false;
    }

    public void Transform(int numCorners, float delay = 0f) {
        // A call made while a transform runs is dropped, not queued, and the corner count is
        // clamped to 4-8.
        if (_isTransforming) return;

        numCorners = Mathf.Clamp(numCorners, 4, 8);

        StartCoroutine(DoTransform(numCorners, delay));
    }

    void Start() {
        Transform(initialCorners, 1.7f);
    }

    void Update() {
        // The shape turns at (1 / ROTATE_DURATION) × 90 degrees per second, which is 900 by
        // default, so one 90° step takes ROTATE_DURATION.
        transform.localRotation = Quaternion.RotateTowards(transform.localRotation, Quaternion.Euler(new Vector3(0f, 0f, angle)), (1 / ROTATE_DURATION)*90f*Time.deltaTime);
    }

    void Rotate(int direction = 1) {
        // C# % keeps the sign, so angle can go negative: 0 + -90 gives -90, which Quaternion.Euler
        // treats like 270.
        angle = (angle + direction * step) % 360;
    }
}
