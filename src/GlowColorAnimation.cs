/*
 * Cycles the glow material's color multiplier back and forth between two colors at the set speed.
 */
using UnityEngine;

public class GlowColorAnimation : MonoBehaviour {

	public Color colorA;
	public Color colorB;
	public float speed;
	public Material glowMaterial;
	
	// Update is called once per frame
	void Update() {
		
		glowMaterial.SetColor("_GlowColorMult", Color.Lerp(colorA, colorB, Mathf.PingPong(Time.time * speed, 1f)));
	}
}
