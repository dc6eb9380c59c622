// Stand-in for the GlowEffect camera effect: only the colour multiplier that the game sets; nothing is drawn.
using UnityEngine;

public class GlowEffect : MonoBehaviour {
    public Color glowColorMultiplier;
}
