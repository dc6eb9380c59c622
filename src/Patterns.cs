/*
 * Supplies random step sequences, where each step holds a color index, a turn direction and which
 * edges are active. Three fixed tables hold the sequences, one each for corner counts of four, six
 * and eight. randomPattern reads Config.initialCorners to choose a table and returns one of its
 * sequences at random. Callers get the stored array itself, so writing to its elements changes the
 * table for later calls.
 */
using UnityEngine;

public class Patterns 
{
	public enum ETurn {
		LEFT, RIGHT, NONE
	};

	public enum EActiveEdges {
		BOTH, TOP, BOTTOM
	};

	public struct Step
	{
		public int colorIndex;
		public ETurn turn;
		public EActiveEdges activeEdges;

		public Step(int c, ETurn t, EActiveEdges e)
		{
			colorIndex = c;
			turn = t;
			activeEdges = e;
		}
	};

	/// <summary>
	/// Square table with three four-step sequences: the first keeps color 0 and never turns, and
	/// the other two have mirrored turns.
	/// </summary>
	static Step[][] patternsSquare = new Step[][] {
		new Step[] {
			new Step(0, ETurn.NONE, EActiveEdges.TOP),
			new Step(0, ETurn.NONE, EActiveEdges.BOTTOM),
			new Step(0, ETurn.NONE, EActiveEdges.TOP),
			new Step(0, ETurn.NONE, EActiveEdges.BOTTOM)
		},
		new Step[] {
			new Step(1, ETurn.RIGHT, EActiveEdges.TOP),
			new Step(1, ETurn.LEFT, EActiveEdges.TOP),
			new Step(1, ETurn.RIGHT, EActiveEdges.BOTTOM),
			new Step(1, ETurn.LEFT, EActiveEdges.BOTTOM),
		},
		new Step[] {
			new Step(1, ETurn.LEFT, EActiveEdges.TOP),
			new Step(1, ETurn.RIGHT, EActiveEdges.TOP),
			new Step(1, ETurn.LEFT, EActiveEdges.BOTTOM),
			new Step(1, ETurn.RIGHT, EActiveEdges.BOTTOM),
		}
	};

	/// <summary>
	/// Used when initialCorners is 6; each of its two turning sequences has six steps that all turn
	/// the same way.
	/// </summary>
	static Step[][] patternsHexagon = new Step[][] {
		new Step[] {
			new Step(0, ETurn.NONE, EActiveEdges.TOP),
			new Step(0, ETurn.NONE, EActiveEdges.BOTTOM),
			new Step(0, ETurn.NONE, EActiveEdges.TOP),
			new Step(0, ETurn.NONE, EActiveEdges.BOTTOM)
		},
		new Step[] {
			new Step(1, ETurn.LEFT, EActiveEdges.TOP),
			new Step(1, ETurn.LEFT, EActiveEdges.TOP),
			new Step(1, ETurn.LEFT, EActiveEdges.BOTTOM),
			new Step(1, ETurn.LEFT, EActiveEdges.BOTTOM),
			new Step(1, ETurn.LEFT, EActiveEdges.BOTTOM),
			new Step(1, ETurn.LEFT, EActiveEdges.TOP)
		},
		new Step[] {
			new Step(1, ETurn.RIGHT, EActiveEdges.TOP),
			new Step(1, ETurn.RIGHT, EActiveEdges.TOP),
			new Step(1, ETurn.RIGHT, EActiveEdges.BOTTOM),
			new Step(1, ETurn.RIGHT, EActiveEdges.BOTTOM),
			new Step(1, ETurn.RIGHT, EActiveEdges.BOTTOM),
			new Step(1, ETurn.RIGHT, EActiveEdges.TOP)
		}
	};

	/// <summary>
	/// Used for 8 corners; it has no color-0 sequence, so every pick from it turns.
	/// </summary>
	static Step[][] patternsOctagon = new Step[][] {
		new Step[] {
			new Step(1, ETurn.LEFT, EActiveEdges.TOP),
			new Step(1, ETurn.LEFT, EActiveEdges.TOP),
			new Step(1, ETurn.LEFT, EActiveEdges.TOP),
			new Step(1, ETurn.LEFT, EActiveEdges.BOTTOM),
			new Step(1, ETurn.LEFT, EActiveEdges.BOTTOM),
			new Step(1, ETurn.LEFT, EActiveEdges.BOTTOM),
			new Step(1, ETurn.LEFT, EActiveEdges.BOTTOM),
			new Step(1, ETurn.LEFT, EActiveEdges.TOP)
		},
		new Step[] {
			new Step(1, ETurn.RIGHT, EActiveEdges.TOP),
			new Step(1, ETurn.RIGHT, EActiveEdges.TOP),
			new Step(1, ETurn.RIGHT, EActiveEdges.TOP),
			new Step(1, ETurn.RIGHT, EActiveEdges.BOTTOM),
			new Step(1, ETurn.RIGHT, EActiveEdges.BOTTOM),
			new Step(1, ETurn.RIGHT, EActiveEdges.BOTTOM),
			new Step(1, ETurn.RIGHT, EActiveEdges.BOTTOM),
			new Step(1, ETurn.RIGHT, EActiveEdges.TOP)
		}
	};

	//PUBLIC METHODS -------------------------------------------------------------------
	
	public static Step[] randomPattern()
	{
		// Any corner count other than 6 or 8 falls back to the square table.
		Step[][] usePatterns = patternsSquare;

		if (Config.initialCorners == 6)
		{
			usePatterns = patternsHexagon;
		}
		else if (Config.initialCorners == 8)
		{
			usePatterns = patternsOctagon;
		}

		if (usePatterns.Length == 0)
		{
			return null;
		}

		// Random.Range with int arguments excludes the maximum, so r runs from 0 to Length-1; for
		// the three square sequences, r is 0, 1 or 2.
		int r = Random.Range(0, usePatterns.Length);

		return usePatterns[r];
	}
}
