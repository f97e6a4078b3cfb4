/*
 * Builds a password prompt from code on a screen-space overlay canvas. The constructor stores the
 * expected value and the success callback, then adds a background, a PIN-style integer input and
 * Enter and Cancel buttons. Finishing the edit and pressing Enter both run CheckValidPassword. On
 * an exact match the window is optionally destroyed and OnSuccses receives backToSceneName, while
 * Cancel switches back to that scene instead.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using OBTAVEL.SceneManagement;

namespace OBTAVEL
{
    public partial class HiddenInformation
    {
        public class AccessWindow : CanvasConstructor
        {
            /// <summary>
            /// Invoked with backToSceneName on a correct entry; with no handler attached, even a
            /// correct entry does nothing.
            /// </summary>
            public event Action<string> OnSuccses;

            public readonly InputField passwordInput;
            public readonly string targetValue;
            /// <summary>
            /// When true, a correct entry destroys the window before the callback runs.
            /// </summary>
            public bool destroyWindowOnSuccses;
            public string backToSceneName;

            public AccessWindow(string password, Action<string> OnSuccses, string backToSceneName, bool destroyWindowOnSuccses = true) : base("AccessWindow", CreateCanvas())
            {
                this.backToSceneName = backToSceneName;
                targetValue = password;
                this.OnSuccses += OnSuccses;
                this.destroyWindowOnSuccses = destroyWindowOnSuccses;

                Image image = baseObject.AddComponent<Image>();
                image.color = new Color32(200, 127, 127, 255);
                VerticalLayoutGroup vlg = baseTran.gameObject.AddComponent<VerticalLayoutGroup>();
                vlg.padding = new RectOffset(50, 50, 50, 50);
                vlg.spacing = 10f;
                passwordInput = AddInputField(baseTran);
                // Pin masks the typed characters and Integer validation limits input to digits.
                // onEndEdit checks the text when editing finishes, so the Enter button is a second
                // route to the same check.
                passwordInput.contentType = InputField.ContentType.Pin;
                passwordInput.characterValidation = InputField.CharacterValidation.Integer;
                passwordInput.onEndEdit.AddListener(CheckValidPassword);

                AddButton(baseTran, "Enter", CheckValidPassword);
                AddButton(baseTran, "Cancel", LoadFirstScene);
            }
            private static RectTransform CreateCanvas()
            {
                Canvas canvas = CanvasConstructor.CreateCanvas("AccessWindow", RenderMode.ScreenSpaceOverlay, out RectTransform transform);
                // A sorting order of -500 places this overlay canvas behind overlay canvases with
                // a higher order.
                canvas.sortingOrder = -500;
                return transform;
            }
            private void CheckValidPassword()
            {
                CheckValidPassword(passwordInput.text);
            }
            private void CheckValidPassword(string content)
            {
                // A mismatch does nothing at all, leaving the typed text in place for another try.
                if (OnSuccses != null && content == targetValue)
                {
                    if (destroyWindowOnSuccses)
                    {
                        // Unity defers Destroy to the end of the frame, so the callback below
                        // still runs while the window exists.
                        DestroyWindow();
                    }
                    OnSuccses(backToSceneName);
                }
            }
            public void DestroyWindow()
            {
                // Destroys the parent of the base transform, removing the whole hierarchy above
                // the content panel rather than just the panel.
                UnityEngine.Object.Destroy(baseTran.parent.gameObject);
            }
            public void LoadFirstScene()
            {
                // Resets the interstitial timer before switching back to the earlier scene.
                ManagerGoogle.ResetLastInterstitialTime();
                SceneLoaderBase.SwitchToScene(backToSceneName);
            }
        }
    }
}
