/*
 * Enumerates seven window values, from NONE through purchase and restore states.
 */
using UnityEngine;

enum EWindow {
	NONE, MAIN, SCORE, PAUSE, PURCHASE, PURCHASING, RESTORING
}
