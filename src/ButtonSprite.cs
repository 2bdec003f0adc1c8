/*
 * Turns an exSprite into a button. SpriteManager calls the mouse hooks each frame, and the button
 * swaps atlas frames and grey tints for its normal, over, press and disabled states, nudges itself
 * while pressed and fires its delegates on a click. The state frame held in index only shows after
 * changeSprite.
 */
using UnityEngine;

public class ButtonSprite : CommonSprite
{
    public delegate void ObjectDelegate();
    public delegate void ObjectDelegateParam(ButtonSprite button);
    public ObjectDelegate onMouseClick;
    public ObjectDelegateParam onMouseClickParam;
    public ObjectDelegate onMouseEnter;
    public ObjectDelegate onMouseExit;
        
    public Texture2D over;
    public Texture2D press;
    public Texture2D disable;
    
    [HideInInspector]
    public int overIndex                = -1;
    [HideInInspector]
    public int pressIndex               = -1;
    [HideInInspector]
    public int disableIndex             = -1;
    
    /// <summary>
    /// A tint of 0 means no tint for that state; any other value v sets the colour (v, v, v, 1).
    /// </summary>
    public float overColor = 0;
    public float pressColor = 0;
    public float disableColor = 0;
    
    [HideInInspector]
    public int normalFrameIndex;
    [HideInInspector]
    public int index;
    protected bool disabled;
    public bool clickShift = true;
    /// <summary>
    /// Offset added on press and removed once by pressCorrect, so repeated presses never add up; it
    /// is zero when clickShift is off.
    /// </summary>
    private Vector3 pressPos = new Vector3(1, -1, 0);
    private bool wasPressed;
    public override void init (Scene scene)
    {
        base.init (scene);

        type = "button";

        if (!clickShift)
        {
            pressPos = Vector3.zero;
        }

        normalFrameIndex = this.sprite.index;
        
        // Atlas frames are looked up by the textures' names, and a state with no texture or no
        // match keeps the normal frame.
        if (over != null) overIndex = this.sprite.atlas.GetIndexByName(over.name);
        if (press != null) pressIndex = this.sprite.atlas.GetIndexByName(press.name);
        if (disable != null) disableIndex = this.sprite.atlas.GetIndexByName(disable.name);
        
        index = normalFrameIndex;
        
        if (overIndex == -1) overIndex = normalFrameIndex;
        if (pressIndex == -1) pressIndex = normalFrameIndex;
        if (disableIndex == -1) disableIndex = normalFrameIndex;
        
        // SpriteManager checks Unity's enabled flag, so a disabled button gets no hover or press
        // events.
        enabled = !disabled;
    }

    public override void mouseEnter()
    {
        base.mouseEnter();

        if (enabled)
        {
            // SpriteManager calls mouseEnter on every hovered frame, and switching only from the
            // normal frame keeps the press frame showing while the pointer stays down.
            if (index == normalFrameIndex)
            {
                index = overIndex;
                changeSprite();
                if (overColor != 0)
                {
                    sprite.color = new Color(overColor, overColor, overColor, 1);   
                }
            }
            
        }
        // This fires on every hovered frame, not just on entry.
        if (onMouseEnter != null)
        {
            onMouseEnter();
        }
    }
    public override void mouseExit()
    {
        base.mouseExit();

        // Undoes any press shift first, so leaving a pressed button restores its position and
        // clears wasPressed, which cancels the click.
        pressCorrect();

        if (enabled)
        {
            if (index != normalFrameIndex)
            {
                index = normalFrameIndex;
                changeSprite();
            }
        }
        if (overColor != 0 || pressColor != 0)
        {
            sprite.color = new Color(1, 1, 1, 1);
        }
        if (onMouseExit != null)
        {
            onMouseExit();
        }
    }
    public override void mouseDown()
    {
        if (disabled)
        {
            return;
        }

        this.index = pressIndex;
        transform.position += pressPos;
        wasPressed = true;
        changeSprite();
        if (pressColor != 0)
        {
            sprite.color = new Color(pressColor, pressColor, pressColor, 1);   
        }
    }
    public override void mouseUp()
    {
        // A release that this button's own press did not start is no click.
        bool pressed = wasPressed;
        pressCorrect();

        if (disabled || !pressed)
        {
            return;
        }

        index = normalFrameIndex;
        changeSprite();
        // A click fires both delegates, the plain one first and then the one given this button.
        if (onMouseClick != null)
        {
            onMouseClick();
        }
        if (onMouseClickParam != null)
        {
            onMouseClickParam(this);
        }
        if (pressColor != 0 || overColor != 0)
        {
            sprite.color = new Color(1, 1, 1, 1);
        }
    }

    private void pressCorrect()
    {
        if (wasPressed)
        {
            transform.position -= pressPos;
            wasPressed = false;
        }
    }

    /// <summary>
    /// Shows the disable frame and tint, or restores the normal frame and full colour when
    /// re-enabled.
    /// </summary>
    public void setDisabled(bool disabled)
    {
        this.disabled = disabled;
        enabled = !disabled;
        if (disabled)
        {
            index = disableIndex;
        }
        else
        {
            index = normalFrameIndex;
        }
        changeSprite();
        if (disableColor != 0)
        {
            float c = disabled ? disableColor : 1;
            sprite.color = new Color(c, c, c, 1);
        }
    }

    public void changeSprite()
    {
        // Skips SetSprite when the frame is already shown, since the hooks call this often.
        if (sprite.index != index)
        {
            sprite.SetSprite(sprite.atlas, index, false);
        }
    }
}
