/*
 * Fits the level to the camera. Init plays the music, then stretches the background sprite when
 * the span from its top to the floor's bottom is shorter than the screen. It moves the top and
 * bottom colliders to the background top and the floor offset, and finally hands the camera its
 * vertical limits before calling its Init.
 */
using UnityEngine;

public class LevelScene : MonoBehaviour 
{
    public BoxCollider topColliderBox;
    public BoxCollider bottomColliderBox;

    public exSprite foneSprite;
    public exSprite floorSprite;
    public float floorOffset;

    public AudioClip music;

    public void Init(CameraSlider gameCamera)
    {
        if(music != null)
        {
            SoundManager.GetInstance().PlayMusic(music);
        }

        Rect foneTop = foneSprite.GetWorldRect();
        Rect floorTop = floorSprite.GetWorldRect();

        float topY = foneTop.yMax;
        float bottomY = floorTop.yMin;

        // orthographicSize is half the visible height. With size 5 the screen is 10 units tall, so
        // a span of 8 makes the background 2 units taller.
        float screenHeight = Camera.main.orthographicSize * 2;
        float foneHeight = foneTop.yMax - floorTop.yMin;
        
        if(foneHeight < screenHeight)
        {
            foneSprite.height += screenHeight - foneHeight;
            foneSprite.Commit();
        }        

        Vector3 p = topColliderBox.transform.position;
        // The rect is read again after Commit, so the top collider follows the stretched top.
        p.y = foneSprite.GetWorldRect().yMax;
        topColliderBox.transform.position = p;

        p = bottomColliderBox.transform.position;
        p.y = floorSprite.transform.position.y + floorOffset;
        bottomColliderBox.transform.position = p;

        // These limits use topY measured before any stretching.
        gameCamera.minHeight = bottomY;
        gameCamera.maxHeight = topY;

        gameCamera.Init();
    }
}
