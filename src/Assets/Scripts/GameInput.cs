/*
 * Turns touch input, or mouse and keyboard input, into two controls each frame. The left control
 * is a screen point plus a held flag, and the flag is edge-detected into OnPress and OnRelease
 * events. The right control is a target point turned into horizontal and vertical movement values
 * in -1..1, measured from RightPlayerTransform. Start chooses touch mode once, for Android and
 * iPhone players. RightPlayerTransform must be assigned before Update runs.
 */
using System;
using UnityEngine;

namespace Assets.Scripts
{
    public class GameInput: MonoBehaviour
    {

        public event EventHandler OnPress;
        public event EventHandler OnRelease;

        protected virtual void OnPressEvent(EventArgs e)
        {
            EventHandler handler = OnPress;
            if (handler != null)
                handler(this, e);
        }

        protected virtual void OnReleaseEvent(EventArgs e)
        {
            EventHandler handler = OnRelease;
            if (handler != null)
                handler(this, e);
        }

        public Vector3 LeftPointPosition;
        public Vector3 RightPointPosition;

        public float RightVerticalMovement;
        public float RightHorizontalMovement;

        public Transform RightPlayerTransform;

        /// <summary>
        /// Held state from the previous frame, used to detect press and release transitions.
        /// </summary>
        private bool buttonState;

        private bool isTouchScreen = false;

        // Use this for initialization
        void Start()
        {

            isTouchScreen = Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;

        }

        // Update is called once per frame
        void Update()
        {

            bool touchPressed = false, currentPressState = false, currentReleaseState = false;

            if (isTouchScreen)
            {
                // A default Touch has a zero position, so a zero vector here means there is no
                // touch on the left half.
                var leftTouch = getFirstLeftSideTouch().position;
                if (leftTouch != (Vector2)Vector3.zero)
                {
                    // Shifted 20 pixels down and kept in screen coordinates, unlike the right
                    // point.
                    LeftPointPosition = new Vector3(leftTouch.x, leftTouch.y - 20);
                    touchPressed = true;
                }
                else
                {
                    touchPressed = false;
                }

                var rightTouch = getFirstRightSideTouch().position;

                if (rightTouch != (Vector2)Vector3.zero)
                {
                    // Touches in a strip 75 pixels tall along the top of the screen, left of x =
                    // 730, are ignored and the previous target is kept.
                    if (!(rightTouch.y > Screen.height - 75f && rightTouch.x < 730f))
                    {
                        // Converted to world space so it can be compared with the player's
                        // position. When there is no right-side touch, the last target remains.
                        RightPointPosition = Camera.main.ScreenToWorldPoint(rightTouch);
                    }

                    
                }

            }
            else
            {
                LeftPointPosition = new Vector3(Input.mousePosition.x, Input.mousePosition.y - 20);
                touchPressed = Input.GetMouseButton(0);

                float horizontalMov = 0; float verticalMov = 0f;

                // A target 10000 units away saturates the clamp below to ±1. Up wins over Down,
                // and Left wins over Right, when both are held.
                verticalMov = Input.GetButton("Up") ? 10000f: Input.GetButton("Down") ? -10000f: 0f;
                horizontalMov = Input.GetButton("Left") ? -10000f : Input.GetButton("Right") ? 10000f: 0f;

                RightPointPosition = new Vector3(horizontalMov, verticalMov, 0f);
            }

            float dirX = 0f;
            float dirY = 0f;
            
            // A coordinate of exactly zero means no target on that axis. Example: target x 3 and
            // player x 2.4 give dirX 0.6, while target x -5 gives -1 after the clamp.
            if (RightPointPosition.x != 0f)
            {
                if (RightPointPosition.x > RightPlayerTransform.position.x)
                {
                    dirX = Mathf.Abs(RightPointPosition.x - RightPlayerTransform.position.x);
                }
                else
                {
                    dirX = Mathf.Abs(RightPlayerTransform.position.x - RightPointPosition.x) * -1;
                }
                
                RightHorizontalMovement = Mathf.Clamp(dirX, -1f, 1f);
            }
            else
            {
                // With no target the value halves each frame, going 1, 0.5, 0.25 and so on toward
                // zero.
                RightHorizontalMovement = Mathf.Lerp(RightHorizontalMovement, 0f, 0.5f);
            }


            if (RightPointPosition.y != 0f)
            {
                if (RightPointPosition.y > RightPlayerTransform.position.y)
                {
                    dirY = Mathf.Abs(RightPointPosition.y - RightPlayerTransform.position.y);
                }
                else
                {
                    dirY = Mathf.Abs(RightPlayerTransform.position.y - RightPointPosition.y) * -1;
                }
                RightVerticalMovement = Mathf.Clamp(dirY, -1f, 1f);
            }
            else
            {
                RightVerticalMovement = Mathf.Lerp(RightVerticalMovement, 0f, 0.5f);
            }



            //left mouse button press
            currentPressState = (buttonState == false && touchPressed);
            // Press is true only on the frame the flag goes from false to true, and release only
            // on the frame it goes from true to false. buttonState is updated before either event
            // fires.
            currentReleaseState = (buttonState == true && !touchPressed);
            buttonState = touchPressed;
            if (currentPressState)
                OnPressEvent(new EventArgs());

            if (currentReleaseState)
                OnReleaseEvent(new EventArgs());
        }

        /// <summary>
        /// Returns the first touch left of the screen's midline, or a default Touch when there is
        /// none.
        /// </summary>
        Touch getFirstLeftSideTouch()
        {
            foreach (var touch in Input.touches)
            {
                if (touch.position.x < Screen.width / 2)
                    return touch;
            }
            return new Touch();
        }

        Touch getFirstRightSideTouch()
        {
            foreach (var touch in Input.touches)
            {
                // Screen.width / 2 is integer division, so with a width of 1081 the split is at
                // 540 and a touch at x 540 counts as right.
                if (touch.position.x >= Screen.width / 2)
                    return touch;
            }
            return new Touch();
        }
    }
}
