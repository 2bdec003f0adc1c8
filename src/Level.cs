using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Runs one level: bug selection and launch, pooks, score and place, the jury after each flight,
/// and the win or fail at the end. Bugs are played one at a time in id order.
/// </summary>
public class Level : MonoBehaviour
{
    [System.Serializable]
    public class Stats
    {
        public int scores;
    }

    public static Level instance;

    public GameObject loaderPrefab;
    public FireArrow arrow;
    public LevelGUI gui;
    public LevelScene levelScene;
    public CameraSlider cameraSlider;

    /// <summary>
    /// Lowest score for each place; place1Score > place2Score > place3Score > 0.
    /// </summary>
    public int place1Score;
    public int place2Score;
    public int place3Score;

    /// <summary>
    /// Set while a dialog is open: level input is ignored and the blocks are paused.
    /// </summary>
    [HideInInspector] public bool disable = false;
    [HideInInspector] public Tarakan selectedTarakan;
    [HideInInspector] public Tarakan firedTarakan;
    [HideInInspector] public Stats stats = new Stats();
    /// <summary>
    /// Pooks left for the whole level; a bug with isInfinityPook does not spend them.
    /// </summary>
    [HideInInspector] public int curPookCounter = 0;
    /// <summary>
    /// Set by VideoDialog when a rewarded video was watched; the ad service that used it is not in
    /// this code.
    /// </summary>
    [HideInInspector] public bool tryRestoreTarakan = false;

    Tarakan[] tarakans;
    ButtonManager buttonManager;
    bool wasDisabled = false;
    /// <summary>
    /// From a bug's death until the next bug is selected: the camera settles and the jury shows.
    /// </summary>
    bool judging = false;
    bool levelEnded = false;
    int scoresOnFire;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        levelScene.Init(cameraSlider);
        gui.Init(levelScene);

        AchievementManager.instance.RestoreFromString(Profile.LoadProfile().achieves);

        GameObject[] golist = GameObject.FindGameObjectsWithTag("Tarakan");
        List<Tarakan> list = new List<Tarakan>();
        foreach (GameObject go in golist)
        {
            list.Add(go.GetComponent<Tarakan>());
        }
        list.Sort((a, b) => a.id.CompareTo(b.id));
        tarakans = list.ToArray();
        foreach (Tarakan t in tarakans)
        {
            t.Init();
        }

        buttonManager = new ButtonManager(gui.buttons);

        UpdatePookCounter();
        SelectNextTarakan();
    }

    /// <summary>
    /// 1-based number of the loaded level: build index 4 is level 1.
    /// </summary>
    public static int GetLevelNumFromLoadedLevelIndex()
    {
        return SceneManager.GetActiveScene().buildIndex - GameConsts.LEVELS_START_INDEX + 1;
    }

    /// <summary>
    /// 1, 2 or 3 at or above that place's score, otherwise 4 (no place).
    /// </summary>
    public int GetPlace(int score)
    {
        if (score >= place1Score) return 1;
        if (score >= place2Score) return 2;
        if (score >= place3Score) return 3;
        return 4;
    }

    void Update()
    {
        // Input resumes only the frame after the change, so the tap or key that closed a dialog
        // does not act on the level too.
        if (disable != wasDisabled)
        {
            wasDisabled = disable;
            foreach (Block block in gui.blocks)
            {
                block.SetDisabled(disable);
            }
            arrow.enabled = !disable;
            return;
        }

        if (disable)
            return;

        if (Input.GetKeyDown(KeyCode.Escape) && !gui.IsBusy())
        {
            gui.ShowQuitLevelDialog();
            return;
        }

        Vector2 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        bool onButton = buttonManager.buttonsRectProcess(pos);
        if (onButton || !Input.GetMouseButtonDown(0))
            return;

        if (gui.IsJuryShowed())
        {
            gui.CloseJury();
        }
        // A crushed bug has its collider off and takes no more pooks.
        else if (firedTarakan != null && firedTarakan.GetComponent<Collider>().enabled &&
                 !firedTarakan.ContainPos(pos - (Vector2)firedTarakan.transform.position))
        {
            int pooks = GetPooks();
            if (pooks != 0)
            {
                if (pooks > 0)
                {
                    curPookCounter--;
                    UpdatePookCounter();
                }
                firedTarakan.ActivatePook();
            }
        }
    }

    public void AddScore(int score, Vector3 pos)
    {
        stats.scores += score;
        gui.ShowAddScore(pos, score);
        gui.Refresh();
    }

    public void OnCollect(Prize prize)
    {
        AddScore(prize.score, prize.transform.position);
    }

    public bool IsAllowSelect()
    {
        return !disable && firedTarakan == null && !judging && !gui.IsJuryShowed();
    }

    public void TrySelectTarakan(Tarakan t)
    {
        if (!IsAllowSelect() || !t.CanSelected())
            return;

        if (selectedTarakan != null)
        {
            selectedTarakan.OnSelectChange(false);
        }
        selectedTarakan = t;
        t.OnSelectChange(true);
        arrow.SetTarget(t);
        cameraSlider.SetTarget(t.transform);
    }

    /// <summary>
    /// Selects the first bug, in id order, that can still be selected; with none left the level
    /// ends.
    /// </summary>
    public void SelectNextTarakan()
    {
        if (!IsAllowSelect())
            return;

        foreach (Tarakan t in tarakans)
        {
            if (t.CanSelected())
            {
                TrySelectTarakan(t);
                return;
            }
        }
        EndLevel();
    }

    /// <summary>
    /// pos is relative to the selected bug's position.
    /// </summary>
    public bool ContainsTarakan(Vector2 pos)
    {
        return selectedTarakan != null && selectedTarakan.ContainPos(pos);
    }

    public void OnFired(Tarakan t)
    {
        firedTarakan = t;
        selectedTarakan = null;
        scoresOnFire = stats.scores;
        cameraSlider.SetTarget(t.transform);
        // From launch the counter follows this bug: infinity for an isInfinityPook bug.
        UpdatePookCounter();
    }

    /// <summary>
    /// -1 (infinite) while the bug in play has isInfinityPook.
    /// </summary>
    public int GetPooks()
    {
        Tarakan t = firedTarakan != null ? firedTarakan : selectedTarakan;
        if (t != null && t.isInfinityPook)
            return -1;
        return curPookCounter;
    }

    public void OnTakePooks(Vector3 pos, int count)
    {
        curPookCounter += count;
        SoundManager.GetInstance().PlayOneShot(GamePrefs.instance.addPookSound);
        UpdatePookCounter();
        if (firedTarakan != null)
        {
            firedTarakan.OnChangePook();
        }
    }

    public void UpdatePookCounter()
    {
        gui.pookCounter.Set(GetPooks());
    }

    /// <summary>
    /// The puff is turned to trail behind the bug's direction of travel.
    /// </summary>
    public void ShowTarakanPook(Vector3 pos, Vector3 dir)
    {
        Instantiate(GamePrefs.instance.pookPS, pos, Quaternion.AngleAxis(-Tarakan.UpAngle(-dir), Vector3.forward));
        SoundManager.GetInstance().PlayOneShot(GamePrefs.instance.pookSound);
    }

    public void ShowHitEffect(Vector3 pos)
    {
        Instantiate(GamePrefs.instance.bigHitPS, pos, Quaternion.identity);
    }

    public void OnSalto(Tarakan t)
    {
        SoundManager.GetInstance().PlayOneShot(t.gladSound);
    }

    public void OnCollideBlock(Tarakan t)
    {
        // The bug handles its block hits itself (sound, pooks, stats).
    }

    public void OnDieTarakan(Tarakan t)
    {
        if (firedTarakan == t)
        {
            firedTarakan = null;
        }
        UpdatePookCounter();
        StartCoroutine(JudgeFlight(t));
    }

    /// <summary>
    /// Waits for the camera to settle on the dead bug, shows the three marks until a tap closes
    /// them, then counts the flight's achievements and moves on to the next bug.
    /// </summary>
    IEnumerator JudgeFlight(Tarakan t)
    {
        judging = true;
        while (!cameraSlider.IsEndMove())
            yield return null;

        // Each judge gives 10 for a flight worth the first place's score. Example: 30 points with
        // place1Score 100 gives 3.0.
        float mark = Mathf.Clamp(10.0f * (stats.scores - scoresOnFire) / place1Score, 0, 10);
        yield return StartCoroutine(gui.ShowJury(mark, mark, mark));

        t.ProcessAchievments();
        AchievementManager.instance.SaveToProfile();
        judging = false;
        SelectNextTarakan();
    }

    void EndLevel()
    {
        if (levelEnded)
            return;
        levelEnded = true;

        int levelNum = GetLevelNumFromLoadedLevelIndex();
        int place = GetPlace(stats.scores);
        Profile profile = Profile.LoadProfile();
        if (place <= 3)
        {
            profile.setPlace(levelNum, place);
            profile.SetScore(levelNum, stats.scores);
            profile.lastOpenLevel = Mathf.Max(profile.lastOpenLevel, levelNum + 1);
            profile.openLevel = Mathf.Max(profile.openLevel, Mathf.Min(levelNum + 1, GamePrefs.instance.countLevels));
            Profile.SaveProfile(profile);
            gui.ShowWinDialog();
        }
        else
        {
            profile.failCounter++;
            Profile.SaveProfile(profile);
            gui.ShowFailDialog();
        }
    }

    public void ReplayLevel()
    {
        Loader.LoadScene(loaderPrefab, SceneManager.GetActiveScene().buildIndex);
    }

    public void GoToSelectLevel()
    {
        Loader.LoadScene(loaderPrefab, "SelectLevel");
    }

    /// <summary>
    /// After the last level the final comic shows instead; it loads the main menu itself.
    /// </summary>
    public void PlayNextLevel()
    {
        if (GetLevelNumFromLoadedLevelIndex() >= GamePrefs.instance.countLevels)
        {
            // The level stays disabled under the comic.
            disable = true;
            Instantiate(gui.finalComic);
        }
        else
        {
            Loader.LoadScene(loaderPrefab, SceneManager.GetActiveScene().buildIndex + 1);
        }
    }

    public void OnPressRestart()
    {
        ReplayLevel();
    }
}
