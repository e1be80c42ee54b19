/*
 * Holds the span that groups state IDs into blocks of fifty.
 */
using UnityEngine;

namespace ObdaZa  {
	public class FSMDef
	{
		// state machine span
		public const byte FSMSpan = 50;
	}
}
