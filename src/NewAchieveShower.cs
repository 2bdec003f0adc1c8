/*
 * Queues a window for each completed achievement and shows the windows one at a time. A reusable
 * HOTween sequence slides the current window by showDelta.y, holds it, slides it back, then
 * destroys it and starts the next. Update places the current window at shiftedPos plus the tweened
 * offsetPos.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

public class NewAchieveShower : MonoBehaviour {

    public float showTime = 1f;
    public float stayTime = 1f;
    public float hideTime = 1f;
    public Vector2 showDelta = new Vector2(0, 1);

    [HideInInspector]
    public Vector2 offsetPos;
    
    public Vector2 shiftedPos;



    public AchieveWindow achieveWndPrefab;
    private AchieveWindow current_wnd ; 


    List<AchieveWindow> window_list = new List<AchieveWindow>();

    void Awake()
    {
    }
    Sequence show_sequence;

	// Use this for initialization
	void Start () 
    {
        AchievementManager.OnComplete += OnNewAchievement;
        
        // create sequence
        show_sequence = new Sequence(new SequenceParms().UpdateType(UpdateType.TimeScaleIndependentUpdate));
        // Kept alive after completion so ShowNext can replay it with Restart.
        show_sequence.autoKillOnComplete = false;
        
        // Both tweens are relative: moving by show and then by -show returns offsetPos to its
        // starting value, so repeated runs do not drift.
        Vector2 show = new Vector2(0, showDelta.y);

        //bottom appearance
        show_sequence.Append(HOTween.To(this, showTime, new TweenParms().Prop("offsetPos", show, true)));
        
        show_sequence.AppendInterval(stayTime);

        //bottom hiding
        show_sequence.Append(HOTween.To(this, hideTime, new TweenParms().Prop("offsetPos", -show, true).OnComplete(OnShowEnd)));
    }


    private void OnShowEnd()
    {
        if (current_wnd)
        {
            // In the normal path this removes nothing, since ShowNext already took the current
            // window out of the queue.
            window_list.Remove(current_wnd);
            Destroy(current_wnd.gameObject);
            current_wnd = null;
        }


        // if ach not shown, then continue show.
        ShowNext();
    }

    public void StopShow()
    {
        while (window_list.Count > 0)
        {
            Destroy(window_list[0].gameObject);
            window_list.RemoveAt(0);
        }
        // Ends the current window too; with the queue now empty, nothing further is shown.
        OnShowEnd();
    }

    void OnNewAchievement(Achievement ach)
    {
        // The shower of an unloaded level is still subscribed to the static OnComplete.
        if (this == null)
        {
            AchievementManager.OnComplete -= OnNewAchievement;
            return;
        }
        AchieveWindow achWnd = CreateAchieveWindow(ach);
        achWnd.transform.parent = Level.instance.gui.transform;

        window_list.Add(achWnd);

        // Stays hidden until ShowNext makes it current.
        achWnd.gameObject.SetActive(false);

        // keep persistance in different levels.
        DontDestroyOnLoad(achWnd.gameObject);

        ShowNext(); // show if AchWindow not in showing now.
    }

    

    
    public AchieveWindow CreateAchieveWindow(Achievement ach)
    {
        AchieveWindow achWnd = Instantiate(achieveWndPrefab);
        achWnd.Init(ach);
        return achWnd;
    }

    void ShowNext()
    {
        // Only one window shows at a time; later ones wait in window_list until OnShowEnd.
        if (current_wnd != null) // already showing
            return;

        if (window_list.Count == 0)
            return;

        current_wnd = window_list[0];
        window_list.RemoveAt(0);

        if (current_wnd != null)
            current_wnd.gameObject.SetActive(true);

        show_sequence.Restart();
    }

    void Update()
    {
        if (current_wnd != null)
            current_wnd.transform.localPosition = shiftedPos + offsetPos;
    }
}
