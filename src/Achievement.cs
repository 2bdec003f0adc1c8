/*
 * Asset describing one achievement: its icon, award, id, and the win and reset event sequences.
 */
using UnityEngine;

[System.Serializable]
public class Achievement : ScriptableObject
{
	public 		Texture2D 		icon;
	public 		int 			award = 1;
	
	public 		int 			id = 1;
	
	[System.Serializable]
	public class Sequence
	{
		public enum OPERATOR
		{
			ANY,
			ALL_STRICT,
			SEQ_LAZY,
			SEQ_STRICT,
		}
		public OPERATOR op;
		
		/// <summary>
		/// An event's position here is its bit in the progress mask and, for SEQ operators, its
		/// required order.
		/// </summary>
		public Achieve.EVENT[] events = new Achieve.EVENT[0];
		
		public int triggerValue = -1;
		
		public bool allowAbove;
	}
	
	public Sequence	winSequence;

	public Sequence resetSequence;
}
