/*
 * Tracks one achievement's progress. Proceed feeds each event to the win sequence first and, only
 * if that does not complete, to the reset sequence, whose completion clears all progress. Each
 * sequence keeps its own int: a counter when triggerValue is set, otherwise a bitmask in which bit
 * i marks events[i] as matched.
 */
using System;

[Serializable]
public class AchieveState
{
	public 		Achievement parent;
	public  	bool        obtained;
	public 		bool		isFresh;
	
	public  	int         winDataBits;
	public  	int         resetDataBits;
	
	public 		AchieveState(Achievement ach)
	{
		if(ach == null) {
			UnityEngine.Debug.LogError("Null achievement.");
		}
		
		parent = ach;
	}
	
	public void Reset()
	{
		obtained = false;
		isFresh = false;
		winDataBits = 0;
		resetDataBits = 0;
	}
	
	public bool Proceed(Achieve.EVENT ev)
	{
		return Proceed(ev, -1);
	}
	
	public bool Proceed(Achieve.EVENT ev, int param)
	{
		// Win is tested before reset, so an event listed in both sequences can complete the win
		// before the reset can clear it.
		bool start = CheckSequence(ev, parent.winSequence,  ref winDataBits, param);
		
		if( start )
		{
			obtained = true;
			isFresh = true;
			return true;
		}
		else
		{
			bool reset = CheckSequence(ev, parent.resetSequence,  ref resetDataBits, param);
			if( reset )
			{
				// Clears winDataBits too, so completing the reset sequence also undoes partial win
				// progress.
				Reset();
			}
		}
		return false;
	}
	
	bool CheckSequence(Achieve.EVENT ev, Achievement.Sequence sequence, ref int data_bits, int param)
	{	
		if(sequence.events.Length == 0) {
			return false;
		}
		
		// The event's position in the list becomes its bit; -1 means the event is not listed.
		int index = Array.IndexOf(sequence.events, ev);
		// An unlisted event with triggerValue set falls through to the switch, where every
		// operator returns false for index -1.
		if(index != -1 && sequence.triggerValue != -1)
		{
			return CheckTriggerValue(index, sequence,  ref data_bits, param);
		}

		switch(sequence.op)
		{
		case Achievement.Sequence.OPERATOR.ANY:
				return CheckAny( ref  data_bits, index);
			
		case Achievement.Sequence.OPERATOR.ALL_STRICT:
				return CheckAllStrict( ev, sequence,  ref data_bits, index);
			
		case Achievement.Sequence.OPERATOR.SEQ_LAZY:
				return CheckSeqLazy( ev, sequence,  ref data_bits, index, false);
			
		case Achievement.Sequence.OPERATOR.SEQ_STRICT:
				return CheckSeqLazy( ev, sequence,  ref data_bits, index, true);
		}
		return false;
	}
	
	bool CheckTriggerValue(int event_index, Achievement.Sequence sequence, ref int data_bits, int param)
	{
		if(event_index != -1)
		{
			// Without a param, each listed event counts once: with triggerValue 3, the third
			// occurrence brings data_bits to 3 and wins.
			if(param == -1) { // not using param
				data_bits++;
				if(data_bits >= sequence.triggerValue) {
					return true;
				}
			} else {
				// A param replaces the stored value rather than adding to it; allowAbove turns the
				// exact match into a threshold.
				data_bits = param;
				
				if(sequence.allowAbove) {
					return data_bits >= sequence.triggerValue;
				} 
				return data_bits == sequence.triggerValue;
			}
		}
		return false;
	}
	
	bool IsAllBitsOn(int bits, int length)
	{
		// With 3 events this is 0b111 = 7.
		int all_bits = (1 << length) - 1;
		return bits == all_bits;
	}
	
	bool CheckAny(ref int data_bits, int event_index)
	{
		if(event_index != -1)
		{
			// Any single listed event completes the sequence.
			data_bits |= (1 << event_index);
			return true;
		}
		return false;
	}
	
	bool CheckAllStrict(Achieve.EVENT ev, Achievement.Sequence sequence, ref int data_bits, int event_index)
	{
		if(event_index == -1) {
			return false;
		}
		
		// Events may arrive in any order and repeats do nothing extra: with 3 events, bits 0, 2
		// and then 1 reach 7 on the third event.
		data_bits |= (1 << event_index);
		return IsAllBitsOn(data_bits, sequence.events.Length);
	}
	
	int GetNextIndexFromMask(int data_bits)
	{
		int index = 0;
		// Returns the lowest clear bit, which is the position of the next expected event; 0b011
		// gives 2. The search stops at 31.
		for(; index < 31; index++)
		{
			if((data_bits & (1 << index)) == 0) {
				break;
			}
		}
		return index;
	}
	
	/// <summary>
	/// Unlisted events never touch progress. A listed event out of order clears progress in strict
	/// mode; lazy mode forgives a repeat of the last matched event. A cleared sequence's first event
	/// counts as its new start.
	/// </summary>
	bool CheckSeqLazy(Achieve.EVENT ev, Achievement.Sequence sequence, ref int data_bits, int event_index, bool is_strict)
	{
		if(event_index == -1) {
			return false;
		}
		
		int index = GetNextIndexFromMask(data_bits);
		
		Achieve.EVENT next_ev = sequence.events.SafeAt(index);
		if(ev == next_ev)
		{
			// With events A, B, C and mask 0b011, C matches index 2, the mask becomes 7 and the
			// sequence completes.
			data_bits |= (1 << index);
			return IsAllBitsOn(data_bits, sequence.events.Length);
		}
		else
		{
			if(is_strict) {
				data_bits = 0;
			} else {
				// SEQ_LAZY allow repeat last event.
				
				Achieve.EVENT prev_ev = sequence.events.SafeAt(index - 1);
				if(prev_ev != ev) {
					data_bits = 0;
				}
			}
			// In strict mode with mask 0b001, a second A clears the mask, then A restarts it at 1.
			// In lazy mode the repeat keeps the mask and nothing changes.
			if(data_bits == 0 && ev == sequence.events[0]) {
				data_bits = 1;
				return IsAllBitsOn(data_bits, sequence.events.Length);
			}
		}
		return false;
	}
}
