/*
 * Draws an on-screen pad and buttons and turns touches into the cross-platform manager's virtual
 * Horizontal and Vertical axes and Jump, Attack, Special and Escape buttons. Awake keeps the
 * object across scene loads and lays out every zone from the screen size, and Start creates and
 * registers the virtual controls. Each frame, Update hit-tests every touch against the zones. A
 * press sets an axis to ±1 or presses a button, and a touch outside all zones goes through
 * ClearAllInputs, which uses IsTouched to release only controls that no live finger is on.
 */
using System;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

public class MobileInput : MonoBehaviour {

    // household items
    public Texture2D DPad;
    public Texture2D BtnAttack;
    public Texture2D BtnSpecial;
    public Texture2D BtnJump;
    public Texture2D BtnEscape;
    public Texture2D Background;

    // only load once!
    public bool FirstLoaded { get; set; }

    // generated rectangles to parse input locations
    private Rect _rectDPad;
    /// <summary>
    /// The four direction zones extend past the pad's drawn square by half its size, so a thumb
    /// slightly off the art still registers.
    /// </summary>
    private Rect _rectUp;
    private Rect _rectDown;
    private Rect _rectLeft;
    private Rect _rectRight;
    private Rect _rectBtnAttack;
    private Rect _rectBtnSpecial;
    private Rect _rectBtnJump;
    private Rect _rectBtnEscape;
    private Rect _rectBGLeft;
    private Rect _rectBGRight;
    private Rect _rectBGTop;
    private Rect _rectBGBottom;

    // horizontal and vertical axes that correspond to movement input
    private CrossPlatformInputManager.VirtualAxis _horizontalAxis;
    private CrossPlatformInputManager.VirtualAxis _verticalAxis;

    // buttons!  the most important part!
    private CrossPlatformInputManager.VirtualButton _btnAttack;
    private CrossPlatformInputManager.VirtualButton _btnJump;
    private CrossPlatformInputManager.VirtualButton _btnSpecial;
    private CrossPlatformInputManager.VirtualButton _btnEscape;

    private void Awake()
    {
        // The duplicate check looks for Singleton-tagged objects with the same name whose
        // component already has FirstLoaded set. This instance's own entry doesn't match, because
        // its FirstLoaded is still false at that point.
        if (!FirstLoaded)
        {
            // look for an already existing instance!
            GameObject[] objs = GameObject.FindGameObjectsWithTag("Singleton");
            foreach (GameObject obj in objs)
            {
                if (obj.name.Equals(name))
                {
                    MobileInput m = obj.GetComponent<MobileInput>();
                    if (m.FirstLoaded)
                    {
                        Destroy(gameObject);
                    }
                }
            }
            FirstLoaded = true;
        }
        DontDestroyOnLoad(gameObject);

        // The pad's side is a quarter of the screen height, centred at one eighth of the width and
        // three quarters of the height; on 1920x1080 the side is 270 and the offset 135, giving a
        // square at (105, 675).
        int dPadSize = Screen.height / 4;
        int stupidOffset = dPadSize / 2;
        _rectDPad = new Rect(Screen.width / 8 - stupidOffset,
                                        Screen.height * 3 / 4 - stupidOffset,
                                        dPadSize,
                                        dPadSize);
        // Up covers the middle half of the pad's width and its top third, stretched upward by the
        // offset: x 172.5–307.5 and y 540–765 on 1920x1080.
        _rectUp = new Rect(_rectDPad.x + _rectDPad.width / 4f,
                                    _rectDPad.y - stupidOffset,
                                    _rectDPad.width / 2f,
                                    _rectDPad.height / 3f + stupidOffset);
        // Down mirrors up below the pad, running from two thirds down to the offset past the
        // bottom edge: y 855–1080 on 1920x1080.
        _rectDown = new Rect(_rectUp.x,
                                        _rectDPad.y + _rectDPad.height * 2f / 3f,
                                        _rectDPad.width / 2f,
                                        _rectDPad.height / 3f + stupidOffset);
        // Left and right cover the middle half of the height and the outer third of the width plus
        // the offset; on 1920x1080 left spans x -30–195 and right spans x 285–510.
        _rectLeft = new Rect(_rectDPad.x - stupidOffset,
                                        _rectDPad.y + _rectDPad.height / 4f,
                                        _rectDPad.width / 3f + stupidOffset,
                                        _rectDPad.height / 2f);
        // These zones overlap up and down near the pad's corners, for example x 285–307.5 and y
        // 742.5–765 on 1920x1080. Update tests right and left first, so a touch there moves
        // horizontally.
        _rectRight = new Rect(_rectDPad.x + _rectDPad.width * 2f/3f,
                                        _rectDPad.y + _rectDPad.height / 4f,
                                        _rectDPad.width / 3f + stupidOffset,
                                        _rectDPad.height / 2f);

        // Buttons are an eighth of the screen height, and the offset is reused as half a button:
        // 135 and 67 on 1920x1080, after integer division.
        int buttonSize = Screen.height / 8;
        stupidOffset = buttonSize / 2;
        // On 1920x1080 Special lands at (1440, 877) and Attack at (1747, 607).
        _rectBtnSpecial = new Rect(Screen.width * 3 / 4,
                                            Screen.height * 3 / 4 + stupidOffset,
                                            buttonSize,
                                            buttonSize);
        _rectBtnAttack = new Rect(Screen.width * 7 / 8 + stupidOffset,
                                            Screen.height / 2 + stupidOffset,
                                            buttonSize,
                                            buttonSize);
        // Jump's corner is the midpoint of Attack's and Special's corners, (1593.5, 742) on
        // 1920x1080, so both of those rects must be set first.
        _rectBtnJump = new Rect((_rectBtnAttack.x + _rectBtnSpecial.x) / 2f,
                                            (_rectBtnAttack.y + _rectBtnSpecial.y) / 2f,
                                            buttonSize,
                                            buttonSize);
        _rectBtnEscape = new Rect(Screen.width * 7 / 8 - stupidOffset,
                                        0,
                                        buttonSize,
                                        buttonSize);
        // CameraDisplay is read as fractions of the screen. These four rects are the left, right,
        // top and bottom bars outside it.
        _rectBGLeft = new Rect(0, 0, Screen.width * GUIState.CameraDisplay.x, Screen.height);
        // This is the camera area's right edge in pixels; for example, an x of 0.1 and a width of
        // 0.8 on a screen 1920 wide give 1728, leaving a right bar 192 wide.
        float spacing = (Screen.width * GUIState.CameraDisplay.x + Screen.width * GUIState.CameraDisplay.width);
        _rectBGRight = new Rect(spacing, 0, Screen.width - spacing, Screen.height);
        _rectBGTop = new Rect(0, 0, Screen.width, Screen.height * GUIState.CameraDisplay.y);
        spacing = (Screen.height * GUIState.CameraDisplay.y + Screen.height * GUIState.CameraDisplay.height);
        _rectBGBottom = new Rect(0, spacing, Screen.width, Screen.height - spacing);
    }

    // Use this for initialization
	private void Start () {
        // The registered names are the strings other scripts query, as SublevelTransition does
        // with GetAxis("Vertical").
        _horizontalAxis = new CrossPlatformInputManager.VirtualAxis("Horizontal");
        CrossPlatformInputManager.RegisterVirtualAxis(_horizontalAxis);
        _verticalAxis = new CrossPlatformInputManager.VirtualAxis("Vertical");
        CrossPlatformInputManager.RegisterVirtualAxis(_verticalAxis);
        _btnJump = new CrossPlatformInputManager.VirtualButton("Jump");
        CrossPlatformInputManager.RegisterVirtualButton(_btnJump);
        _btnAttack = new CrossPlatformInputManager.VirtualButton("Attack");
        CrossPlatformInputManager.RegisterVirtualButton(_btnAttack);
        _btnSpecial = new CrossPlatformInputManager.VirtualButton("Special");
        CrossPlatformInputManager.RegisterVirtualButton(_btnSpecial);
        _btnEscape = new CrossPlatformInputManager.VirtualButton("Escape");
        CrossPlatformInputManager.RegisterVirtualButton(_btnEscape);
    }

    // Update is called once per frame
	void Update ()
    {
        // With no touches nothing is updated, so the controls keep their values from the last
        // frame that had touches.
        if (Input.touchCount > 0)
        {
            for (int ndx = 0; ndx < Input.touchCount; ndx++)
            {

                // Each touch goes to at most one zone, tested in the order right, left, attack,
                // jump, special, up, down, escape.
                Vector2 touchPos = Input.GetTouch(ndx).position;
                // Touch positions have their origin at the bottom left and GUI rects at the top
                // left, so y is flipped before hit-testing.
                touchPos = new Vector2(touchPos.x, Screen.height - touchPos.y);
                TouchPhase t = Input.GetTouch(ndx).phase;
                // A touch in Began, Moved or Stationary holds a control; Ended and Canceled give
                // false, which releases the control under the lifting finger.
                bool press = (t == TouchPhase.Began || t == TouchPhase.Stationary || t == TouchPhase.Moved);

                // check to see which hotspot frame is being touched

                // horizontal axis
                if (_rectRight.Contains(touchPos))
                {
                    UpdateHorizontal(1, press);
                }
                else if (_rectLeft.Contains(touchPos))
                {
                    UpdateHorizontal(-1, press);
                }

                // button buttons!!!
                else if (_rectBtnAttack.Contains(touchPos))
                {
                    UpdateButton(_btnAttack, press);
                }
                else if (_rectBtnJump.Contains(touchPos))
                {
                    UpdateButton(_btnJump, press);
                }
                else if (_rectBtnSpecial.Contains(touchPos))
                {
                    UpdateButton(_btnSpecial, press);
                }

                // vertical buttons
                else if (_rectUp.Contains(touchPos))
                {
                    UpdateVertical(1, press);
                }
                else if (_rectDown.Contains(touchPos))
                {
                    UpdateVertical(-1, press);
                }
                else if (_rectBtnEscape.Contains(touchPos))
                {
                    UpdateButton(_btnEscape, press);
                }
                else
                {
                    // A touch outside every zone releases everything that no other finger holds.
                    ClearAllInputs();
                }
            }
        }
	}

    // if the touches move out of detectable range, they're done.
    private void ClearAllInputs()
    {
        // An axis is zeroed only when neither of its two zones has a live touch, so a finger still
        // on left keeps the horizontal value it set.
        if (!IsTouched(_rectLeft) && !IsTouched(_rectRight))
        {
            UpdateHorizontal(0, true);
        }
        if (!IsTouched(_rectUp) && !IsTouched(_rectDown))
        {
            UpdateVertical(0, true);
        }
        if (!IsTouched(_rectBtnAttack))
        {
            UpdateButton(_btnAttack, false);
        }
        if (!IsTouched(_rectBtnJump))
        {
            UpdateButton(_btnJump, false);
        }
        if (!IsTouched(_rectBtnSpecial))
        {
            UpdateButton(_btnSpecial, false);
        }
        if (!IsTouched(_rectBtnEscape))
        {
            UpdateButton(_btnEscape, false);
        }
    }

    // whether a finger still down is on that zone
    private bool IsTouched(Rect zone)
    {
        // Every current touch is scanned, not just the one that caused the clear, skipping Ended
        // and Canceled touches and using the same y flip as Update.
        for (int ndx = 0; ndx < Input.touchCount; ndx++)
        {
            Touch touch = Input.GetTouch(ndx);
            if (touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled
                && zone.Contains(new Vector2(touch.position.x, Screen.height - touch.position.y)))
            {
                return true;
            }
        }
        return false;
    }

    // updates the horizontal value depending on if it's active or not
    private void UpdateHorizontal(int value, bool activate)
    {
        // A release forces 0 whatever direction was passed, so lifting a finger from the right
        // zone sets horizontal to 0, not 1.
        if (!activate)
        {
            value = 0;
        }
        // If several touches hit horizontal zones in one frame, the last one processed sets the
        // value.
        _horizontalAxis.Update(value);
    }

    // updates the vertical value depending on if it's active or not
    private void UpdateVertical(int value, bool activate)
    {
        if (!activate)
        {
            value = 0;
        }
        _verticalAxis.Update(value);
    }

    // presses or releases the assigned button
    private void UpdateButton(CrossPlatformInputManager.VirtualButton button, bool activate)
    {
        // This runs every frame a touch holds the button, so Pressed is called repeatedly while it
        // is held.
        if (activate)
        {
            button.Pressed();
        }
        else
        {
            button.Released();
        }
    }

    // draw shit hereeeee
    private void OnGUI()
    {
        // A lower GUI.depth draws in front of OnGUI output with a higher depth.
        GUI.depth = -10;  // make this the top level thing bish
        GUI.DrawTexture(_rectBGLeft, Background);
        GUI.DrawTexture(_rectBGRight, Background);
        GUI.DrawTexture(_rectBGTop, Background);
        GUI.DrawTexture(_rectBGBottom, Background);
        // Each control is drawn in the rect used for hit-testing, except the pad, whose direction
        // zones reach beyond this square.
        GUI.DrawTexture(_rectDPad, DPad);
        GUI.DrawTexture(_rectBtnAttack, BtnAttack);
        GUI.DrawTexture(_rectBtnSpecial, BtnSpecial);
        GUI.DrawTexture(_rectBtnJump, BtnJump);
        GUI.DrawTexture(_rectBtnEscape, BtnEscape);
    }
}
