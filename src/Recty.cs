/*
 * Builds a set of named corner lines around the player's shape and animates them. Awake picks a
 * color, a FULL or HALF type and a rotation, taken from a fixed tutorial setup, the next step of a
 * shared pattern, or random values. It then sizes each corner's LineRenderer to the player and
 * starts Animate. Animate grows the object from scale 0 to 1 while fading it in, then asks
 * Game.instance.CheckCollision. On true it slides the lines outward, fades them and destroys the
 * object. The pattern, its position and the last rotation are static, so successive instances
 * continue one sequence.
 */
using System.Collections; 
using System.Collections.Generic;
using UnityEngine;

public class Recty : MonoBehaviour {

    /// <summary>
    /// Shared by every instance: pattern is the active step list, null when none is active, and
    /// step is the index of the next entry to use.
    /// </summary>
    static Patterns.Step[] pattern;
    static int step;

	public int colorIndex;
	public ERectyType type;
	
	public float lineWidth;
    /// <summary>
    /// Holds the rotation index before it is multiplied into degrees, so the next pattern turn
    /// starts from it.
    /// </summary>
    private static float lastSelectedStep = 0;
    
    void setAlpha(float alpha) {
    
        // GetComponentInChildren returns this object's own Transform first, so the loop walks this
        // object's direct children.
        Transform comp = GetComponentInChildren<Transform>();
        
        SpriteRenderer sr;
        LineRenderer lr;
        
        Color innerColor = Config.colors[colorIndex];
        Color outerColor = new Color(1, 1, 1, alpha);
        
        innerColor = new Color(innerColor.r, innerColor.g, innerColor.b, alpha);
        
        foreach(Transform t in comp) {
        
            // The same call on a child returns the child itself, so this loop sets every
            // grandchild sprite to white at the given alpha.
            Transform compT = t.gameObject.GetComponentInChildren<Transform>();
        
            foreach(Transform subT in compT) {
            
                sr = subT.gameObject.GetComponent<SpriteRenderer>();
                if(sr) {
                    sr.color = outerColor;
                }
            
            }
        
            lr = t.gameObject.GetComponent<LineRenderer>();
            if(lr) {
                // Lines whose name contains "Inner" take the palette color; all other lines stay
                // white.
                Color colorItem = t.gameObject.name.Contains("Inner")? innerColor : outerColor;
                // For HALF, bottom lines are white even when they are Inner lines.
                if(type == ERectyType.HALF && t.gameObject.name.Contains("Bottom")) {
                    colorItem = outerColor;
                }
                lr.SetColors(colorItem, colorItem);
                // Width scales with alpha, so at alpha 0 the lines have zero width.
                lr.SetWidth(lineWidth * alpha, lineWidth * alpha);
            }
        }
    
    }
	
	// Animation that scales the geo for the duration of the level, then animates offscreen before deletion
	IEnumerator Animate() {
	    
	    float t = 0;
	    float scale = 0;
	    // Growth time shrinks as game speed rises; for example, a TTL of 4 at speed 2 gives 2
	    // seconds.
	    float duration = Config.RECTY_TTL/Game.instance.speed;
	    
	    transform.localScale = new Vector3(scale, scale, 1f);
	    
	    while(t <= duration) {
		    
		    t += Time.deltaTime;
            // t is increased before the division, so the last frame can give a scale slightly
            // above 1, such as 1.005 for t = 2.01 over 2 seconds.
            scale = (t/duration);
	        
	        setAlpha(scale);
	        
		    transform.localScale = new Vector3(scale, scale, 1f);
		    
		    yield return null;
		    
		    
	    }
	    
	    // When this returns false, the coroutine simply ends and this method neither moves nor
	    // destroys the object.
	    if(Game.instance.CheckCollision(this)) {
        
            duration = 1f/Game.instance.speed;
            t = 0;
            
            
            // Collected once before the loop; the array also holds this object's own Transform,
            // which the default case skips.
            Transform[] parts = GetComponentsInChildren<Transform>();
            
            while(t <= duration) {
            
                t += Time.deltaTime;
                scale = (t/duration);
                
                // The player's side and height are read again each frame, so the exit follows any
                // change in the player's size.
                float side = Game.instance.getPlayer().sideLength;
                float edgeOffset = side * 0.5f + Config.ORB_CONTAINER_SIZE * 0.5f + Config.ORB_HANDLE_OFFSET + Config.ORB_HANDLE_WIDTH * 0.5f;
                float h = Game.instance.getPlayer().height;
                
                foreach(Transform part in parts) {
                
                    GameObject child = part.gameObject;
                    
                    int xSign;
                    int ySign;
                    
                    switch(child.name) {
                    case "TopLeft":
                    case "TopLeft-Inner":
                        xSign = -1;
                        ySign = 1;
                        break;
                        
                    case "TopRight":
                    case "TopRight-Inner":
                        xSign = 1;
                        ySign = 1;
                        break;
                        
                    case "BottomLeft":
                    case "BottomLeft-Inner":
                        xSign = -1;
                        ySign = -1;
                        break;
                        
                    case "BottomRight":
                    case "BottomRight-Inner":
                        xSign = 1;
                        ySign = -1;
                        break;
                        
                    default:
                        continue;
                    
                    }
                    
                    LineRenderer lineRenderer = child.GetComponent<LineRenderer>();
                    
                    Vector3 lineOffset;
                    if(child.name.Contains("Inner")) {
                        lineOffset = new Vector3(Config.ORB_HANDLE_OFFSET_INNER * xSign, 0);
                    } else {
                        lineOffset = new Vector3(Config.ORB_HANDLE_OFFSET_OUTER * xSign, 0);
                    }
                
                    // At scale 1 each start point has moved 1.5 screen widths further out; only
                    // point 0 moves, and point 1 keeps the far end set in Awake.
                    Vector3 startVector = new Vector3(xSign * (edgeOffset + scale * Config.screenWidth * 1.5f), ySign * h * 0.5f);
                    
                    lineRenderer.SetPosition(0, startVector + lineOffset);
                    
                    Transform orbTransforms = child.GetComponentInChildren<Transform>();
                    
                    // Here the children of every corner line are moved, while Awake placed only
                    // the children of Inner lines.
                    foreach(Transform orbT in orbTransforms) {
                        orbT.localPosition = startVector;
                        
                    }
                
                } 
                
                // The fade runs opposite to the slide, reaching alpha 0 as the lines leave.
                setAlpha(1 - (scale));
                
                yield return null;
            }
            
            Destroy(gameObject);
        }
	}
	
	// Use this for initialization
	void Awake() {
	
	    Geos g = Game.instance.getPlayer();
	    
	    float rotation = 0;
	     
	    // Rotation choices cover half the corners; for example, 6 corners give 3 positions.
	    int count = g.cornerCount/2;
        
        bool topEdge = false;
		
		// Before the first tutorial step, every spawn uses the first color, a FULL type and no
		// rotation.
		if(Config.tutorialStep < 1) {
		    colorIndex = 0;
		    rotation = 0;
		    type = ERectyType.FULL;
		} else {
		
		    // A new pattern can start only when none is active, with a 10% chance on each spawn.
		    if(pattern == null && Random.value < 0.1f) {
		        pattern = Patterns.randomPattern();
		        step = 0;
		    }
		    
		    if(pattern != null) {

		        Patterns.Step s = pattern[step];
		        
		        // LEFT advances one corner step and RIGHT goes back one. NONE keeps the previous
		        // rotation. C# % keeps the sign, so the index can become negative; for
		        // example, 0 turned RIGHT gives -1.
		        rotation = lastSelectedStep;
		        
		        if(s.turn == Patterns.ETurn.LEFT) { 
                    rotation = (rotation + 1) % count;
                } else if(s.turn == Patterns.ETurn.RIGHT) {
                    rotation = (rotation - 1) % count;
                }
                
                // The step's color index is clamped into the palette.
                colorIndex = Mathf.Clamp(s.colorIndex, 0, Config.colors.Length - 1);
                // BOTH gives FULL; TOP or any other value gives HALF, and only TOP flips the shape
                // by 180 degrees below.
                type = s.activeEdges == Patterns.EActiveEdges.BOTH ? ERectyType.FULL : ERectyType.HALF;
                topEdge = s.activeEdges == Patterns.EActiveEdges.TOP;
        
		        step++;
		        // Clearing the pattern after its last step lets a later spawn roll for a new one.
		        if(step >= pattern.Length) {
		        
                    pattern = null;
                }
                    
		    } else {
		    
		    
        		int value;
		  
        		// The integer Random.Range excludes its upper bound, so this gives a valid palette
        		// index, and the next call gives 0 or 1.
        		colorIndex = Random.Range(0, Config.colors.Length);
		
        		value = Random.Range(0, 2);
        		switch(value) {
		    
        		case 0:
        		    type = ERectyType.FULL;
        		    break;
		            	    
        		case 1: default:
        		    type = ERectyType.HALF;
        		    break;
		        
        		}
        		
        		rotation = Random.Range(0, count);
        		
        		// Half of the HALF shapes are flipped to use the top edge.
        		if(type == ERectyType.HALF && Random.Range(0, 2) == 1) {
        		    topEdge = true;
        		}
		        
            }
        }
        

        // Saved as the step index, before conversion to degrees, so that pattern turns add or
        // subtract whole steps.
        lastSelectedStep = rotation;
        
		// Converts the index to degrees; for example, index 2 with g.step 60 gives 120, and
		// topEdge makes it 300.
		rotation = rotation * g.step;
		
		if(topEdge) {
		  rotation += 180; 
		}
		
        transform.rotation = Quaternion.Euler(new Vector3(0, 0, rotation));
		
		// z of 2 sets this object's depth; x and y stay centered.
		transform.localPosition = new Vector3(0, 0, 2);
		
		// Build the geometry to match the geos size
		Transform[] comp = GetComponentsInChildren<Transform>();
		
		float side = g.sideLength;
		float edgeOffset = side * 0.5f + Config.ORB_CONTAINER_SIZE * 0.5f + Config.ORB_HANDLE_OFFSET + Config.ORB_HANDLE_WIDTH * 0.5f;
		// The far end is placed 100 screen widths out, so each line runs off screen.
		float edgeLength = Config.screenWidth * 100f;
		float h = Game.instance.getPlayer().height;
		
		float xSign, ySign;
		
		foreach(Transform t in comp) {
		
		    GameObject child = t.gameObject;		   
		 	
		    LineRenderer lineRenderer = child.GetComponent<LineRenderer>();
		    
		    int value;
            // Names map to a corner index and then to the x and y signs; objects without a corner
            // name, including the root, are skipped.
            switch(child.name) {
            case "TopLeft":
            case "TopLeft-Inner":
                value = 0;
                break;
                
            case "TopRight":
            case "TopRight-Inner":
                value = 1;
                break;
                
            case "BottomLeft":
            case "BottomLeft-Inner":
                value = 2;
                break;
                
            case "BottomRight":
            case "BottomRight-Inner":
                value = 3;
                break;
                
            default:
                continue;
            }
            
            switch(value) {
            
            case 0: //TOP LEFT
                xSign = -1;
                ySign = 1;
                break;
            case 1: //TOP RIGHT
                xSign = 1;
                ySign = 1;
                break;
            case 2: //BOTTOM LEFT
                xSign = -1;
                ySign = -1;
                break;
            case 3: //BOTTOM RIGHT
                xSign = 1;
                ySign = -1;
                break;
            default:
                continue;
            }
            
            Vector3 lineOffset;
            if(child.name.Contains("Inner")) {
                lineOffset = new Vector3(Config.ORB_HANDLE_OFFSET_INNER * xSign, 0);
            } else {
                lineOffset = new Vector3(Config.ORB_HANDLE_OFFSET_OUTER * xSign, 0);
            }
            
            // Lines run horizontally at half the player's height above or below center, starting
            // just past the player's edge plus the handle offsets.
            Vector3 startVector = new Vector3(xSign * edgeOffset, ySign * h * 0.5f);
		    Vector3 endVector = new Vector3(xSign * edgeLength, ySign * h * 0.5f);
		    
		    lineRenderer.SetPosition(0, startVector + lineOffset);
		    lineRenderer.SetPosition(1, endVector);
		    
		    // Only Inner lines have their children moved to the unshifted start point.
		    if(child.name.Contains("Inner")) {
		        
		        Transform orbTransforms = child.GetComponentInChildren<Transform>();
		        
		        foreach(Transform orbT in orbTransforms) {
		            orbT.localPosition = startVector;
		            
		        }
		    }
		}
		
		// Starting fully transparent keeps the first frame hidden before Animate takes over the
		// scale and alpha.
		setAlpha(0.0f);
		StartCoroutine(Animate());
	}
	
	
	// Update is called once per frame
	void Update() {
	
	}
}
