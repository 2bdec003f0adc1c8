/*
 * Level-select button that maps a level number to one of three looks: won (plinth shown), current
 * playable level, or locked. A medal is shown for places 1 to 3. A click loads the level's scene
 * by build index through the select screen's loader prefab.
 */
using UnityEngine;
using System;

public class LevelButton : SimpleButton
{
  public exSprite postament;
  public exSpriteFont numTxt;
  public exSprite place1;
  public exSprite place2;
  public exSprite place3;
  public exSprite lockSprite;

  [HideInInspector]
  public SelectLevel selectLevel;

  int levelNum;
  int normalIndex;
  int wonIndex;
  int place;

  public override void init()
  {
    base.init();

    onMouseClick = lvlClick;
    normalIndex = sprite.atlas.GetIndexByName("level");
    wonIndex = sprite.atlas.GetIndexByName("levelWon");

    // The id is parsed from the object name after its first three characters, so "btn12" gives 12;
    // a remainder that is not an integer throws.
    id = Convert.ToInt32(name.Substring(3));
  }

  public void updateButton(int levelNum, int openLevelNum, int place)
  {
    this.levelNum = levelNum;
    this.place = place;

    // Levels below the open one count as won; the last level counts as won only once it has a
    // place; debug builds show every level as won.
    if (levelNum < openLevelNum || (levelNum == GamePrefs.instance.countLevels && place > 0) || Debug.isDebugBuild)
    {
      setDisabled(false);
      postament.gameObject.SetActive(true);
      lockSprite.gameObject.SetActive(false);
      sprite.SetSprite(sprite.atlas, wonIndex);
      normalFrameIndex = wonIndex;
    }
    else
    {
      // Here levelNum is at least openLevelNum: equal means the current level, enabled with the
      // won frame but no plinth; greater means locked.
      bool locked = levelNum > openLevelNum;
      setDisabled(locked);
      lockSprite.gameObject.SetActive(locked);
      postament.gameObject.SetActive(false);

      normalFrameIndex = normalIndex;

      if (locked)
        index = normalIndex;
      else
      {
        normalFrameIndex = wonIndex;
        index = wonIndex;
      }

      changeSprite();
    }

    numTxt.gameObject.SetActive(true);
    numTxt.text = levelNum + "";
    place1.gameObject.SetActive(place == 1);
    place2.gameObject.SetActive(place == 2);
    place3.gameObject.SetActive(place == 3);
  }

  void lvlClick()
  {
    setDisabled(true);
    SoundManager.GetInstance().StopMusic();
    // Scene index is offset so level 1 loads scene LEVELS_START_INDEX and level 2 the one after
    // it.
    Loader.LoadScene(selectLevel.loaderPrefab, levelNum + GameConsts.LEVELS_START_INDEX - 1);
    System.GC.Collect();
  }
}
