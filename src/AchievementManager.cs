/*
 * Singleton that owns one AchieveState per configured Achievement, in the same order. It routes
 * events from the static Send calls to every unobtained state and raises the static OnComplete
 * when a state completes. Progress is saved either as a Base64 string of a key-XORed binary stream
 * or as a packed byte array. A snapshot of fresh achievements lets callers leave out ones already
 * seen.
 */
using UnityEngine;
using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections.Generic;

public class AchievementManager : MonoBehaviour 
{
	public delegate void OnComplete_Delegate(Achievement achieve);
	public static OnComplete_Delegate OnComplete;
	
	public 		bool	disableAchMngr;
	
	public 		bool 	needCheck = true;
	
	public 		Achievement[] 	achievements;
	
	public 		AchieveState[] 	states;
	
	public 		string	storeKey;
	
	public 		bool	logTriggeredAchieves;

    public static  AchievementManager instance;

	void    Awake()
	{	
		// Init runs before the singleton check, so a duplicate builds its states too and is then
		// destroyed.
		if(!disableAchMngr)
			Init();

        if (instance == null)
        {
            DontDestroyOnLoad(gameObject);
            instance = this;
        }else
            Destroy(gameObject);
	}

    void Init()
    {
        if (achievements.Length == 0)
            return;
	
        if (needCheck)
            CheckAchieves();

        InitAchievStates();
    }

		
	void InitAchievStates()
	{
		states = new AchieveState[achievements.Length];
		for(int i = 0; i < states.Length; i++)
		{
			states[i] = new AchieveState(achievements[i]);
		}
	}
	
	public Achievement GetAchievement(int id)
	{
		// Linear search that returns the first id match; GetState relies on states[i] sharing its
		// index with achievements[i].
		for(int i = 0; i < achievements.Length; i++)
		{
			if(achievements[i].id == id)
				return achievements[i];
		}
		return null;
	}
	
	public AchieveState GetState(int id)
	{
		for(int i = 0; i < achievements.Length; i++)
		{
			if(achievements[i].id == id)
				return states[i];
		}
		return null;
	}
	
	void CheckAchieves()
	{
		for(int i = 0; i < achievements.Length; i++)
		{
			Achievement a = achievements[i];
			if(a.winSequence.events.Length == 0)
			{
				Debug.LogError("Achivement \"" + a.name + "\" has no win sequences", a);
			}
			
			if(a.icon == null) 
			{
				Debug.LogError("Achivement \"" + a.name +  "\" icon not set", a);
			}
			
		}
	}
	
	public void   ResetAll()
	{
		foreach(AchieveState s in states)
		{
			s.Reset();
		}
	}
	
	public void ResetFreshStatus()
    {
        foreach (AchieveState s in states)
            s.isFresh = false;
    }

    public void ResetFreshStatus(Achievement achievement)
    {
        foreach (AchieveState s in states)
        {
            if (s.parent == achievement)
            {
                s.isFresh = false;
                return;
            }
        }
    }
    	
	public static void Send(Achieve.EVENT ev)
	{
		if(instance)
			instance._Send(ev, -1);
	}
	
	public static void Send(Achieve.EVENT ev, int param)
	{
		if(instance)
			instance._Send(ev, param);
	}
	
	void _Send(Achieve.EVENT ev, int param)
	{
		if(disableAchMngr)
			return;
			
		foreach(AchieveState s in states)
		{
			// Obtained states are skipped, so an achievement raises OnComplete once until it is
			// reset or restored as not obtained.
			if(!s.obtained)
				UpdateState(s, ev, param);	
		}
	}
	
	void UpdateState(AchieveState s, Achieve.EVENT ev, int param)
	{
		if(s.Proceed(ev, param))
		{
			if(logTriggeredAchieves)
				Debug.Log("Event: " + ev + " trigger Achievement: " + s.parent.name);
			
			if(OnComplete != null)
			{
				OnComplete(s.parent);
			}
		}
	}
	
	public static byte[] Xor(byte[] array, string key)
	{
		if(key.Length == 0) {
			return array;
		}
		
		int k = 0;
		for(int i = 0; i < array.Length; i++)
		{
			// Changes the array in place and cycles the key: with a 3-character key, byte 3 uses
			// key[0] again. Convert.ToByte throws for key characters above 255.
			array[i] ^= Convert.ToByte(key[k++]);
			if(k >= key.Length) {
				k = 0;
			}
		}
		return array;
	}
	
	public 		string 		StoreToString()
	{
		// Layout is an Int32 count, then two bools and two Int32s per state, so 2 states make 4 +
		// 2*10 = 24 bytes before XOR and Base64.
		System.IO.MemoryStream stream = new System.IO.MemoryStream();
		StoreToStream(stream);
		Byte[] xored = Xor(stream.ToArray(), storeKey);
		return Convert.ToBase64String(xored);
	}
	
	public 		bool 		RestoreFromString(string source)
	{
		// States are reset first, so a failed restore leaves every state cleared.
		// Convert.FromBase64String throws on malformed input rather than returning false.
		ResetAll();
		if(source == null)
			return false;

		Byte[] bytes = Convert.FromBase64String(source);

		if(bytes == null || bytes.Length == 0)
			return false;
		
		return RestoreFromStream(new System.IO.MemoryStream(Xor(bytes, storeKey)));
	}
	
	public 		Byte[] 		ToBytes()
	{
		// Four bytes per state; the byte casts keep only the low 8 bits of each progress int.
		int length = states.Length * 4;
		Byte[] bytes = new Byte[length];
		int k = 0;
		for(int i = 0; i < length;i+=4)
		{
				bytes[i] = (byte)(states[k].obtained ? 1 : 0);
				bytes[i + 1] = (byte)(states[k].isFresh ? 1 : 0);
				bytes[i + 2] = (byte)states[k].winDataBits;
				bytes[i + 3] = (byte)states[k].resetDataBits;
			
				k++;
		}
		
		return bytes;
	}

	public 		void 		RestoreFromBytes(Byte[] achives)
	{
		ResetAll();
		// Only whole 4-byte records are read: 3 states with 10 bytes gives min(12,10)=10, rounded
		// down to 8, so two states are restored and the third stays reset.
		int length = Math.Min(states.Length * 4, achives.Length);

		length = (length / 4) * 4; //FIX BUFFER OVERFLOW!
		
		int k = 0;
		for(int i = 0; i < length; i += 4)
		{
			states[k].obtained = achives[i] == 1;
			states[k].isFresh = achives[i + 1] == 1;
			states[k].winDataBits = achives[i + 2];
			states[k].resetDataBits = achives[i + 3];
			k++;
		}
	}

	void 		StoreToStream(System.IO.MemoryStream stream)
	{
		
		System.IO.BinaryWriter writer = new System.IO.BinaryWriter(stream);
		
		writer.Write(states.Length);
		for(int i = 0; i < states.Length;i++)
		{
			AchieveState s = states[i];
			writer.Write(s.obtained);
			writer.Write(s.isFresh);

			writer.Write(s.winDataBits);
			writer.Write(s.resetDataBits);
		}
	}
	
	
	bool 		RestoreFromStream(System.IO.MemoryStream stream)
	{
		System.IO.BinaryReader reader = new System.IO.BinaryReader(stream);
		
		
		// A count that differs from the current list size rejects the data and leaves the states
		// reset.
		int size = reader.ReadInt32();
		if(size != states.Length) { // achieves list changed!!!
			return false;
		}
		
		for(int i = 0; i < states.Length; i++)
		{
			AchieveState s = states[i];
			s.obtained = reader.ReadBoolean();
            s.isFresh = reader.ReadBoolean();

            s.winDataBits = reader.ReadInt32();
            s.resetDataBits = reader.ReadInt32();
		}
		
		return true;
	}

    /// <summary>
    /// Achievements that were fresh at the last DoSnapShotFreshAchievements; null when no snapshot
    /// exists.
    /// </summary>
    Achievement[]  freshAchievementsSnapShot;

    public void DoSnapShotFreshAchievements()
    {
        // GetFreshAchievements already skips the current snapshot. A second call without
        // ResetSnapShotFreshAchievements therefore keeps only achievements that became fresh since
        // the first call.
        freshAchievementsSnapShot = GetFreshAchievements();
    }

    public void ResetSnapShotFreshAchievements()
    {
        freshAchievementsSnapShot = null;
    }

    public static Achievement[]  GetFreshAchievements()
    {
        // Returns null, not an empty array, when no manager exists.
        return instance ? instance._GetFreshAchievements() : null;
    }

    Achievement[] _GetFreshAchievements()
    {
        List<Achievement> fresh_achieves = new List<Achievement>();
        foreach (AchieveState s in states)
        {
            // skip achievement from snap
            if (freshAchievementsSnapShot != null &&  Array.IndexOf(freshAchievementsSnapShot, s.parent) != -1)
                continue;

            if (s.isFresh)
                fresh_achieves.Add(s.parent);
        }
        return fresh_achieves.ToArray();
    }

    public bool IsFreshAchievements(bool allowAllFreshes)
    {

        foreach (AchieveState s in states)
        {
            if (s.isFresh)
            {
                // With allowAllFreshes true, snapshot members still count as fresh.
                if (!allowAllFreshes && freshAchievementsSnapShot != null && Array.IndexOf(freshAchievementsSnapShot, s.parent) != -1)
                    continue;

                return true;
            }
        }
        return false;
    }

    public void SaveToProfile()
    {
        // Overwrites the profile's achieves field with the StoreToString output and saves the
        // whole profile.
        Profile prof    = Profile.LoadProfile();
        prof.achieves   = StoreToString();
        Profile.SaveProfile(prof);
    }
}
