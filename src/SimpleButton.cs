/*
 * Sprite button whose look follows pointer events. Over, press and disabled states each use an
 * atlas frame if a texture was given, and otherwise a colour tint. A press also shifts the button
 * slightly until it is released or the pointer leaves. Release fires the click callbacks. init
 * must run before any other method, because it finds the sprite and resolves the frame indices.
 */
using UnityEngine;

public class SimpleButton: MonoBehaviour 
{
    public delegate void ObjectDelegate();
    public delegate void ObjectDelegateParam(SimpleButton button);

    public ObjectDelegate onMouseClick;
    public ObjectDelegateParam onMouseClickParam;
    public ObjectDelegate onMouseEnter;
    public ObjectDelegate onMouseExit;

    public bool clickShift = true;
    public Color overColor = new Color(1, 1, 1, 1);
    public Color pressColor = new Color(1,1,1,1);
    public Color disableColor = new Color(1,1,1,1);
    /// <summary>
    /// Offset applied on press and removed by pressCorrect. It is zeroed when clickShift is off.
    /// </summary>
    private Vector3 pressPos = new Vector3(1,-1,0);
    public int id;

    public Texture2D over;
    public Texture2D press;
    public Texture2D disable;

    /// <summary>
    /// A value of -1 means the state has no frame of its own, so a colour tint is used instead.
    /// </summary>
    [HideInInspector]
    public int overIndex = -1;

    [HideInInspector]
    public int pressIndex = -1;

    [HideInInspector]
    public int disableIndex = -1;

    [HideInInspector]
    public exSprite sprite;

    [HideInInspector]
    public int normalFrameIndex;

    /// <summary>
    /// Frame the button means to show. changeSprite pushes it to the sprite.
    /// </summary>
    [HideInInspector]
    public int index;

    public AudioClip sound;

    protected bool disabled = false;

    private bool wasPressed = false;
    private Color initColor;
    
    public virtual void init()
    {
        sprite = GetComponent<exSprite>();
        // Saved so that tints can be undone later.
        initColor = sprite.color;

        if (!clickShift)
        {
            pressPos = Vector3.zero;
        }

        normalFrameIndex = sprite.index;

        if (over != null)
        {
            overIndex = sprite.atlas.GetIndexByName(over.name);
        }

        if (press != null)
        {
            pressIndex = sprite.atlas.GetIndexByName(press.name);
        }

        if (disable != null)
        {
            disableIndex = sprite.atlas.GetIndexByName(disable.name);
        }

        index = normalFrameIndex;
        // The component's enabled flag mirrors disabled, and enter, exit and release check it.
        enabled = !disabled;
    }
    
    public void mouseEnter()
    {
        if (enabled)
        {   
            // Hover only changes the look while the normal frame is showing, so it does not
            // replace a press or disabled frame.
            if (index == normalFrameIndex)
            {
                if (overIndex != -1)
                {
                    index = overIndex;
                    changeSprite();
                }
                else
                {
                    sprite.color = overColor;
                }
            }
        }

        // Enter and exit callbacks fire even on a disabled button.
        if (onMouseEnter != null)
        {
            onMouseEnter();
        }
    }
    
    public void mouseExit()
    {
        // Leaving the button cancels the press shift and clears the pressed mark, so a later
        // release here is not a click.
        pressCorrect();

        if (enabled)
        {
            if (index != normalFrameIndex)
            {
                index = normalFrameIndex;
                changeSprite();
            }

            if (sprite.color != initColor)
            {
                sprite.color = initColor;
            }
        }


        if (onMouseExit != null)
        {
            onMouseExit();
        }
    }
    
    public void mouseDown()
    {
        // A disabled button plays no sound, does not shift and is not marked pressed.
        if (disabled)
        {
            return;
        }

        if (sound != null)
        {
            SoundManager.GetInstance().PlayOneShot(sound);
        }

        transform.position += pressPos;

        wasPressed = true;

        if (pressIndex != -1)
        {
            index = pressIndex;
            changeSprite();
        }
        else
        {
            sprite.color = pressColor;
        }
    }
    
    public void mouseUp()
    {
        // A release that this button's own press did not start is no click.
        bool pressed = wasPressed;
        pressCorrect();


        if (disabled || !pressed)
        {
            return;
        }

        if (onMouseClick != null)
        {
            onMouseClick();
        }

        if ( onMouseClickParam != null )
        {
            onMouseClickParam(this);
        }

        // Runs after the callbacks, so it reads any normalFrameIndex that a callback has just set,
        // and keeps the disabled frame of a callback that disabled this button.
        if (index != normalFrameIndex && !(disabled && index == disableIndex))
        {
            index = normalFrameIndex;
            changeSprite();
        }

        if (enabled)
        {
            // Only an enabled button gets its initial colour back, so a callback that disabled it
            // keeps the disabled tint.
            if (sprite.color != initColor)
            {
                sprite.color = initColor;
            }
        }
    }

    void pressCorrect()
    {
        // The guard makes the undo happen once per press, even if both exit and release call it.
        if (wasPressed)
        {
            transform.position -= pressPos;
            wasPressed = false;
        }
    }

    public void setDisabled(bool disabled)
    {
        this.disabled = disabled;

        // The component's enabled flag is switched off along with this one, which also blocks
        // hover changes.
        enabled = !disabled;

        if (disabled)
        {
            if (disableIndex != -1)
            {
                index = disableIndex;
                changeSprite();
            }
            else
            {
                sprite.color = disableColor;
            }
        }
        else
        {
   
            // Re-enabling always returns to the normal frame and the initial colour, dropping any
            // over or press look.
            index = normalFrameIndex;
            changeSprite();

            if (sprite.color != initColor)
            {
                sprite.color = initColor;
            }
        }
    }

    public void changeSprite()
    {
        // SetSprite is called only when the frame really changes.
        if (sprite.index != index)
        {
            sprite.SetSprite(sprite.atlas, index, false);
        }
    }
}
