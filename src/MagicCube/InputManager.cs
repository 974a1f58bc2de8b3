/*
 * Forwards player input to the game. LeanTouch drag and finger-up events go to LevelManager,
 * swipes go to CubesManager, and arrow keys become LevelManager.OnKeyDonw calls. Handlers are
 * attached in OnEnable and removed in OnDisable, so a disabled manager receives no touch events.
 */
using UnityEngine;
using Lean.Touch;
namespace MagicCube {
    public class InputManager : MoreMountains.Tools.PersistentSingleton<InputManager> {
        void OnEnable() {
            LeanTouch.OnFingerSwipe += OnFingerSwipe;
            LeanTouch.OnFingerDrag += OnFingerDrag;
            LeanTouch.OnFingerUp += OnFingerUp;
        }

        /// <summary>
        /// Must remove the same three handlers added in OnEnable; otherwise the static LeanTouch
        /// events would keep calling this object.
        /// </summary>
        protected virtual void OnDisable() {
            LeanTouch.OnFingerSwipe -= OnFingerSwipe;
            LeanTouch.OnFingerDrag -= OnFingerDrag;
            LeanTouch.OnFingerUp -= OnFingerUp;
        }
        void OnFingerDown(LeanFinger finger) {
            print("down!" + finger.ScreenPosition);

        }
        public void OnFingerDrag(LeanFinger finger) {
            MoreMountains.Tools.PersistentSingleton<LevelManager>.Instance.OnFingerDrag(finger);

        }
        void OnFingerSet(LeanFinger finger) {
            print(finger.GetStartWorldPosition(2));
            var p = finger.GetStartWorldPosition(1);
            var p2 = finger.GetWorldPosition(1);

            var drag = (p2 - p).normalized;
            var dot = Vector3.Dot(drag, Vector3.up);

        }
        public void OnFingerUp(LeanFinger finger) {
            MoreMountains.Tools.PersistentSingleton<LevelManager>.Instance.OnFingerUp(finger);
        }
        public void OnFingerSwipe(LeanFinger finger) {
            MoreMountains.Tools.PersistentSingleton<CubesManager>.Instance.OnFingerSwipe(finger);


        }

        void Update() {

            // The else-if chain forwards at most one arrow key per frame, checked in the order
            // left, right, down, up.
            if (Input.GetKeyDown(KeyCode.LeftArrow)) {
                MoreMountains.Tools.PersistentSingleton<LevelManager>.Instance.OnKeyDonw(KeyCode.LeftArrow);
            }
            else if (Input.GetKeyDown(KeyCode.RightArrow)) {
                MoreMountains.Tools.PersistentSingleton<LevelManager>.Instance.OnKeyDonw(KeyCode.RightArrow);
            }
            else if (Input.GetKeyDown(KeyCode.DownArrow)) {
                MoreMountains.Tools.PersistentSingleton<LevelManager>.Instance.OnKeyDonw(KeyCode.DownArrow);
            } else if (Input.GetKeyDown(KeyCode.UpArrow)) {
                MoreMountains.Tools.PersistentSingleton<LevelManager>.Instance.OnKeyDonw(KeyCode.UpArrow);
            }
        }
    }

}
