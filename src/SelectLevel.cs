/*
 * Runs the level select screen. Level buttons are shown a page at a time, starting on the page
 * that holds the furthest unlocked level. The page changes through back and next buttons or a
 * horizontal swipe. Each page change re-labels the level buttons in id order and hides those past
 * the last level. The screen also plays music, spins a decorative sprite and handles Escape.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SelectLevel : MonoBehaviour
{
    /// <summary>
    /// Minimum horizontal travel, in screen pixels, for a touch to count as a swipe.
    /// </summary>
    private const int X_MIN = 20;

    public AudioClip music;
    public SimpleButton nextBtn;
    public SimpleButton backBtn;
    public SimpleButton mainMenuBtn;

    public exSprite twister;
    public float twisterRotateSpeed = 0.1f;

    public GameObject loaderPrefab;

    private ButtonManager buttonManager;
    /// <summary>
    /// Zero-based current page, kept between 0 and countPages by the navigation checks.
    /// </summary>
    private int page;
    private Profile profile;
    private int countPages;

    Vector3 startPos;

    List<SimpleButton> buttons = new List<SimpleButton>();
    ButtonComparator buttonComparator = new ButtonComparator();

    void Start()
    {
        buttons = Utils.fillButtons();

        nextBtn.onMouseClick = nextClick;
        backBtn.onMouseClick = backClick;
        mainMenuBtn.onMouseClick = mainMenuClick;

        buttonManager = new ButtonManager(buttons);
        // Sorting by id fixes the order in which updateNavigateBtns hands out level numbers.
        buttons.Sort(buttonComparator);

        profile = Profile.LoadProfile();

        // Converts to a zero-based index. If it lands one past the last level, it is pulled back
        // so the page stays in range. With 16 per page, a lastOpenLevel of 20 gives index 19 and
        // page 1.
        int lastOpenLevel = profile.lastOpenLevel - 1;
        if (lastOpenLevel == GamePrefs.instance.countLevels)
        { 
            lastOpenLevel -= 1;   
        }
    
        page = lastOpenLevel / GameConsts.COUNT_LEVELS_ON_PAGE;
        // Index of the last page. For example, 40 levels gives 39 / 16 = 2, so pages run from 0 to 2.
        countPages = (GamePrefs.instance.countLevels - 1) / GameConsts.COUNT_LEVELS_ON_PAGE;

        updateNavigateBtns();


        SoundManager.GetInstance().PlayMusic(music);
    } 

    void Update()
    {
        // Hover and press states are driven every frame from the mouse position in world space.
        Vector2 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        buttonManager.buttonsRectProcess(mousePos);

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            mainMenuClick();
        }

        // twisterRotateSpeed is read as radians per second and converted, so 0.1 turns about 5.7
        // degrees each second.
        float angle = twisterRotateSpeed * Time.deltaTime * Mathf.Rad2Deg;
        twister.transform.Rotate(Vector3.forward, angle, Space.Self);

        if (Input.touchCount > 0)
        {
            Touch touch = Input.GetTouch(0);

            if (touch.phase == TouchPhase.Began)
            {
                // Start point of the swipe, compared against the release point below.
                startPos = touch.position;
            }
            else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
            {
                // Only horizontal travel is measured. Vertical movement does not count.
                float deltaX = touch.position.x - startPos.x;

                if (Mathf.Abs(deltaX) > X_MIN)
                {
                    // A leftward swipe pages back and a rightward one pages forward. Each is
                    // blocked at its end of the range.
                    if (deltaX < 0)
                    { 
                        if (page > 0)
                        { 
                            backClick();
                        }
                    }
                    else
                    {
                        if (page != countPages)
                        { 
                            nextClick();  
                        }
                    }
                }
            }
        }
    }

    void nextClick()
    {
        page++;
        updateNavigateBtns();
    }

    void backClick()
    {
        page--;
        updateNavigateBtns();
    }

    void mainMenuClick()
    {
        Loader.LoadScene(loaderPrefab, "MainMenuPremium");

        // Forces a garbage collection after the scene load has been started.
        System.GC.Collect();
    }

    void updateNavigateBtns()
    {
        // These buttons are disabled at the ends, so clicks cannot push the page out of range.
        backBtn.setDisabled(page == 0);
                
        nextBtn.setDisabled(page == countPages);

        // First level number on this page. With 16 per page, page 2 starts at level 33.
        int level = page * GameConsts.COUNT_LEVELS_ON_PAGE + 1;
        foreach (SimpleButton button in buttons)
        {
            // Buttons that are not LevelButtons use up no level number.
            if (button is LevelButton)
            {
                LevelButton lb = (LevelButton)button;

                if (level > GamePrefs.instance.countLevels)
                {
                    // Slots past the last level are hidden. With 40 levels, the last page shows
                    // levels 33 to 40 and hides the remaining 8 level buttons.
                    lb.gameObject.SetActive(false);
                }
                else
                {
                    lb.gameObject.SetActive(true);
                    lb.selectLevel = this;
                    lb.updateButton(level, profile.openLevel, profile.getPlace(level));
                    level++;
                }
            }
        }
    }

    /// <summary>
    /// Orders buttons by ascending id. Equal ids compare as 0, so List.Sort may leave them in
    /// either order.
    /// </summary>
    public class ButtonComparator : IComparer<SimpleButton>
    {
        int IComparer<SimpleButton>.Compare(SimpleButton a, SimpleButton b) 
        {
            if (a.id > b.id) return 1;
            if (a.id < b.id) return -1;
            else return 0;
        }
    }
}
