/*
 * Builds and updates a top-of-screen HUD with a level counter, a seconds counter and a fading
 * points popup. Start creates two sprite containers, each with a NumericLabel child, plus a
 * free-standing points label, then lays them out. Update copies the level and seconds from
 * Game.instance into the labels and runs Layout again, since label widths follow the numbers.
 * AddPoints restarts the popup fade, and Pause reports whether a touch falls on the level
 * container's sprite.
 */
using System.Collections; 
using UnityEngine;

public class HUD : MonoBehaviour {

	public const int ADD_FONT_SIZE = 14;
	public const int FONT_SIZE = 28;
	public const int FONT_PADDING_W = 20;
	public const int FONT_PADDING_H = 40;

	public const int MIN_WIDTH = 75;

	GameObject orbContainer;
	GameObject scoreContainer;
	
	GameObject orbCount;
	GameObject scoreCount;

	GameObject points;
	
	/// <summary>
	/// Returns true when the touch lands inside the level container's sprite rectangle.
	/// </summary>
	public bool Pause(Touch touch) {
	
		SpriteRenderer sr = orbContainer.GetComponent<SpriteRenderer>();
		
		Sprite sprite = sr.sprite;
		
		float spriteWidth = sprite.bounds.extents.x * 2;
		float spriteHeight = sprite.bounds.extents.y * 2;
		
		// Adding half the screen size moves the container's center-origin local position into
		// bottom-left-origin coordinates, which is the origin Touch.position uses.
		Rect hitArea = new Rect(Config.screenWidth * 0.5f + orbContainer.transform.localPosition.x - spriteWidth * 0.5f,
		Config.screenHeight * 0.5f + orbContainer.transform.localPosition.y - spriteHeight * 0.5f,
		 spriteWidth, spriteHeight);
		 
		// The touch position is divided by Config.screenScale to bring it into the same units as
		// the rectangle.
		return hitArea.Contains(new Vector2(touch.position.x/Config.screenScale, touch.position.y/Config.screenScale));
	}
	
	IEnumerator DoAddPoints(int numPoints) {
        
        NumericLabel label = points.GetComponent<NumericLabel>();
        
        // The popup starts fully opaque with the new value, then fades linearly to 0 over
        // HUD_POINTS_DURATION.
        label.setAlpha(1);
        label.value = numPoints;
        
        float t = 0;
        float alpha = 0;
        float duration = Config.HUD_POINTS_DURATION;
        
        while(t <= duration) {
        
            t += Time.deltaTime;
            // Because t is increased before this check, the last frame can pass an alpha slightly
            // below 0, for example -0.02 when t reaches 1.02 with a duration of 1.
            alpha = 1 - (t/duration);
            
            label.setAlpha(alpha);
            
            yield return null;
        }
    
    }
    
    public void AddPoints(int points) {
    
        // Stopping the running fade first lets each new award restart at full alpha instead of two
        // fades fighting over the label.
        StopAllCoroutines();
        StartCoroutine(DoAddPoints(points));
        
    }
    

	// Use this for initialization
	public void Start() {
    
	    orbContainer = new GameObject("Container");
	    // Both containers are given the "Window" sorting layer, and their counters are parented to
	    // them, so Layout's counter offsets are relative to each container's center.
	    orbContainer.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("ui_level");
	    orbContainer.GetComponent<SpriteRenderer>().sortingLayerName = "Window";
	    orbContainer.transform.parent = transform;
	    orbContainer.transform.localRotation = Quaternion.identity;
	    
	    orbCount = new GameObject("OrbCount");
	    NumericLabel label = orbCount.AddComponent<NumericLabel>();
        label.alignment = NumericLabel.EAlignment.RIGHT;
	    orbCount.transform.parent = orbContainer.transform;
	    	    
	    scoreContainer = new GameObject("Container");
	    scoreContainer.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("ui_time");
	    scoreContainer.GetComponent<SpriteRenderer>().sortingLayerName = "Window";
	    scoreContainer.transform.parent = transform;
	    scoreContainer.transform.localRotation = Quaternion.identity;
	    
	    scoreCount = new GameObject("ScoreCount");
	    label = scoreCount.AddComponent<NumericLabel>();
        label.alignment = NumericLabel.EAlignment.LEFT;
	    scoreCount.transform.parent = scoreContainer.transform;
	    
	    // The points label is parented straight to the HUD and starts hidden at alpha 0 until
	    // AddPoints runs.
	    points = new GameObject("Points");
	    points.transform.parent = transform;
	    label = points.AddComponent<NumericLabel>();
	    label.alignment = NumericLabel.EAlignment.CENTER;
        label.size = NumericLabel.ESize.LARGE;
        label.value = 0;
        label.setAlpha(0);

	
	    // Layout needs all five objects created above, so it has to run last.
	    Layout(); 
	}
	
	void Layout() {
	
	    Sprite orbSprite = orbContainer.GetComponent<SpriteRenderer>().sprite;
	    Sprite scoreSprite = scoreContainer.GetComponent<SpriteRenderer>().sprite;
	    
	    
	    float orbX, scoreX;
	    
	    // Each inset is at least 100 and grows with its label's width; a width of 80 gives 43 + 80
	    // = 123.
	    float left = Mathf.Max(100, 43 + orbCount.GetComponent<NumericLabel>().width);
	    float right = Mathf.Max(100, 43 + scoreCount.GetComponent<NumericLabel>().width);
	    
	    // The container's inner edge ends up exactly left units from the screen edge; with
	    // screenWidth 480 and sprite width 200, left 100 gives -(240 + 100) + 100 = -240, putting
	    // its right edge at -140.
	    orbX = - (Config.screenWidth * 0.5f + orbSprite.bounds.size.x * 0.5f) + left;
	    scoreX = (Config.screenWidth * 0.5f + scoreSprite.bounds.size.x * 0.5f) - right;
	    
	    // Each container's y places its top edge flush with the top of the screen.
	    orbContainer.transform.localPosition = new Vector3(orbX,
		    Config.screenHeight * 0.5f - orbSprite.bounds.size.y * 0.5f
		    , 1);
	    scoreContainer.transform.localPosition = new Vector3(scoreX,
	        Config.screenHeight * 0.5f - scoreSprite.bounds.size.y * 0.5f
		    , 1);
		    
	    // The level counter's x depends on its own width, so its position changes as the number
	    // gains digits.
	    orbCount.transform.localPosition = new Vector3(-24
		    + orbCount.GetComponent<NumericLabel>().width * 0.5f
		    + orbSprite.bounds.size.x * 0.5f
		    , -9, 1);
	    // The seconds counter sits a fixed 24 units right of its container's left edge.
	    scoreCount.transform.localPosition = new Vector3(24
			- scoreSprite.bounds.size.x * 0.5f
		    , -9, 1);
		    
	    // The popup is centered horizontally, 25 units below the top of the screen.
	    points.transform.localPosition = new Vector3(0, Config.screenHeight * 0.5f - 25, 1);
		    
	}
	
	// Update is called once per frame
	public void Update() {
	    
	    orbCount.GetComponent<NumericLabel>().value = Game.instance.level;
	    scoreCount.GetComponent<NumericLabel>().value = Game.instance.seconds;
	    
	    // Layout runs every frame because the new values can change the label widths that the
	    // insets depend on.
	    Layout();
	}
}
