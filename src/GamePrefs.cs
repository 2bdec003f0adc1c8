/*
 * Holds game-wide tuning values, sounds and effect prefabs as a single ScriptableObject asset,
 * reached through a lazily loaded static accessor. The first read of instance loads the asset
 * named "GamePrefs" from a Resources folder and caches it in a static field, and later reads
 * return the cached object. If the asset is missing or is of another type, the accessor throws
 * instead of returning null, so callers need no null check. The nested BugDynamics class groups
 * the bug movement tuning values.
 */
using System;
using UnityEngine;
using Holoville.HOTween;

public class GamePrefs : ScriptableObject
{
    private static GamePrefs _instance;
    public static GamePrefs instance
    {
        get
        {
            // Unity overloads == for engine objects, so a destroyed cached asset also compares
            // equal to null and is loaded again.
            if (_instance == null)
            {
                // The as cast gives null when an asset with this name exists but is not a
                // GamePrefs, which the next check turns into the exception.
                _instance = Resources.Load("GamePrefs") as GamePrefs;
                if (!_instance)
                {
                    throw new Exception("GamePrefs not found! Use Create/Game/GamePrefs");
                }
            }
            return _instance;
        }
    }

    public float BANNER_ENABLE_TIME = 5f;
		
    public float MAX_ANGLE_TO_DIRECT_FORCE = 45;
    public Vector2 tarakanSoundFXPitchRange = new Vector2(0.5f, 1.5f);
    public int stuntScore = 10;
    public float minForceToAddPook = 1000;
    public float maxSpeedToPookImpulse = 100;
    
    [TooltipAttribute("звук пука - при получении - сильный удар или горох")]
	public AudioClip addPookSound;
    
	[TooltipAttribute("раздавили таракана")]
    public AudioClip crushSound;
    [TooltipAttribute("время падения на землю после того как раздавили")]
    public float crushTime = 2;
    [TooltipAttribute("тип твина - падения на землю после того как раздавили")]
    public EaseType crushEase;
    [TooltipAttribute("очки - если раздавить")]
    public int crushScore;

    [TooltipAttribute("условие появления супер-жука - число открытых уровней")]
    public int  superBugConditionLevelCount = 10;


    [TooltipAttribute("Если проиграем столько раз(2 или 3 место) - то появится окно для просмотра видео")]
    public int failCountForVideo = 5;
    [TooltipAttribute("Если проиграем столько раз - то появится окно где предложат купить жука")]
    public int failCountForSuperBug = 4;

    [TooltipAttribute("число уровней в игре")]
    public int countLevels = 57;


    [TooltipAttribute("ссылка для поста сообщения на стену FB")]
    public String FB_POST_URL = "https://play.google.com/store/apps/details?id=com.talrinix.doodlebugs";

    public String URL_MORE_GAMES_GPLAY;
    public String URL_MORE_GAMES_ITUNES;
	
	
    public bool DEBUG = false;
	
    public BugDynamics bugDynamics;
	
	public bool useNewJuryScores;
	
	public float pookForce;
	
	public AudioClip pookSound;
	public AudioClip gotInfSound;
	
	public Color infPookColor;
	
	public ParticleEmitter pookPS;
	public ParticleEmitter bigHitPS;
	
    /// <summary>
    /// Serializable lets Unity store these values inside the GamePrefs asset and show them as one
    /// foldout in the inspector.
    /// </summary>
    [System.Serializable]
    public class BugDynamics
    {
		public float forceToPushZalipX = 100;
		public float forceToPushZalipY = 30;
		
		public float minCollisionDistToZalip;
		public float tuneBumpOrJumpRange;
		
		public float tuneSaltoMaxVertAngle = 45;
		public float tuneSaltoMinDistToStart = 10;
		public float tuneSaltoMaxSpeedToStart = 10;
		public float tuneSpirallMinVertAngle = 50;
		public float tuneSpirallMinDistToStart = 10;
		public float tuneFlightMinSpeed = 10;

		public float forceToBlockClick = 1;
		public float blockClick = 3;
    }
}
