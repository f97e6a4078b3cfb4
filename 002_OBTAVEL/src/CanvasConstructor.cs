/*
 * Builds Unity UI hierarchies from code: canvases, full-size panels, layout groups, text, buttons,
 * toggles, scroll views and input fields. Apart from CreateCanvas, each builder makes its
 * GameObject through the basic AddObject, which adds a RectTransform and parents it while keeping
 * local values, then adds components and default styling on top. All text created here shares one
 * font that is loaded the first time it is needed. An instance only wraps one root object that
 * fills its canvas; every builder is static and takes the parent to attach to.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace OBTAVEL
{
    public class CanvasConstructor
    {
        /// <summary>
        /// Root made by the constructor; baseTran below is its RectTransform, which child builders
        /// can use as their parent.
        /// </summary>
        public GameObject baseObject;
        public RectTransform baseTran;

        /// <summary>
        /// Shared by every AddText call and loaded on first use rather than per text object.
        /// </summary>
        static Font defaultFont;

        /// <summary>
        /// Uses ServiceContainer.canvas as the parent.
        /// </summary>
        public CanvasConstructor(string nameObj) : this(nameObj, ServiceContainer.canvas) { }

        public CanvasConstructor(string nameObj, RectTransform canvasRect)
        {
            this.baseObject = AddObject(nameObj, canvasRect, out this.baseTran);
            // Zero sizeDelta with anchors 0..1 makes the root cover its parent exactly; for
            // example, a 1920x1080 canvas gives a 1920x1080 root.
            this.baseTran.sizeDelta = Vector2.zero;
            this.baseTran.anchorMin = Vector2.zero;
            this.baseTran.anchorMax = Vector2.one;
        }

        /// <summary>
        /// Creates a canvas with no parent. Expand match mode scales the UI so the reference
        /// resolution fits inside the screen in both directions; the reference resolution keeps the
        /// component default. The GraphicRaycaster lets buttons and other Selectables under this
        /// canvas receive pointer events. The RectTransform comes back through the out parameter
        /// and the Canvas is returned.
        /// </summary>
        static public Canvas CreateCanvas(string nameObj, RenderMode renderMode, out RectTransform rectTransform)
        {
            var result = new GameObject(nameObj);

            rectTransform = result.AddComponent<RectTransform>();
            var canvas = result.AddComponent<Canvas>();

            canvas.renderMode = renderMode;

            var scaler = result.AddComponent<CanvasScaler>();
            scaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
            scaler.screenMatchMode = CanvasScaler.ScreenMatchMode.Expand;

            result.AddComponent<GraphicRaycaster>();

            return canvas;
        }

        #region AUTOPLACING

        /// <summary>
        /// Child objects are placed in a row 7 units apart inside a 3-unit border; AddVertical
        /// below does the same in a column.
        /// </summary>
        static public RectTransform AddHorizontal(RectTransform parent)
        {
            var obj = AddObject("Horizontal", parent, out RectTransform result);

            var layout = obj.AddComponent<HorizontalLayoutGroup>();
            layout.spacing = 7;
            layout.padding = new RectOffset(3, 3, 3, 3);

            return result;
        }

        static public RectTransform AddVertical(RectTransform parent)
        {
            var obj = AddObject("Vertical", parent, out RectTransform result);

            var layout = obj.AddComponent<VerticalLayoutGroup>();
            layout.spacing = 7;
            layout.padding = new RectOffset(3, 3, 3, 3);

            return result;
        }

        #endregion

        #region Objects

        /// <summary>
        /// SetParent with worldPositionStays false keeps the new object's default local position,
        /// rotation and scale relative to the parent, without adjusting for the parent's world
        /// transform.
        /// </summary>
        static public GameObject AddObject(string name, Transform parent, out RectTransform rectTran)
        {
            var obj = new GameObject(name);

            rectTran = obj.AddComponent<RectTransform>();
            rectTran.SetParent(parent, false);

            return obj;
        }

        /// <summary>
        /// The anchor vector packs anchorMin into x,y and anchorMax into z,w; rect.position becomes
        /// anchoredPosition and rect.size becomes sizeDelta. For example, anchor (0,1,1,1),
        /// Rect(0,0,0,40) and pivotY 1 give a full-width bar 40 units tall on the parent's top
        /// edge.
        /// </summary>
        static public GameObject AddObject(string name, RectTransform parent, out RectTransform rectTran, Vector4 anchor, Rect rect, float pivotX = 0.5f, float pivotY = 0.5f)
        {
            var result = AddObject(name, parent, out rectTran);

            rectTran.pivot = new Vector2(pivotX, pivotY);
            rectTran.anchorMin = new Vector2(anchor.x, anchor.y);
            rectTran.anchorMax = new Vector2(anchor.z, anchor.w);
            rectTran.anchoredPosition = rect.position;
            rectTran.sizeDelta = rect.size;

            return result;
        }

        /// <summary>
        /// Same as above when the caller has no use for the RectTransform.
        /// </summary>
        static public GameObject AddObject(string name, RectTransform parent, Vector4 anchor, Rect rect,
            float pivotX = 0.5f, float pivotY = 0.5f) =>
            AddObject(name, parent, out _, anchor, rect, pivotX, pivotY);

        #endregion

        #region Text

        /// <summary>
        /// height goes into sizeDelta.y. With equal vertical anchors it is the whole height; with
        /// stretched anchors it adds to the stretched span. Anchors zero and one with height 0 fill
        /// the parent.
        /// </summary>
        static public Text AddText(RectTransform parent, Vector2 anchorMin, Vector2 anchorMax, float height = 0)
        {
            return AddText(parent, new Vector4(anchorMin.x, anchorMin.y, anchorMax.x, anchorMax.y),
                new Rect(0, 0, 0, height));
        }

        static public Text AddText(RectTransform parent, Vector4 anchor, Rect rect, float pivotX = 0.5f, float pivotY = 0.5f)
        {
            var obj = AddObject("Text", parent, anchor, rect, pivotX, pivotY);

            var text = obj.AddComponent<Text>();
            // Unity's object bool check is false for null or destroyed fonts, so either case loads
            // the font again.
            if (!defaultFont)
                defaultFont = Resources.GetBuiltinResource<Font>("Arial.ttf");
            text.font = defaultFont;
            // Best fit changes the font size so the label fits its rect.
            text.resizeTextForBestFit = true;
            text.color = Color.black;
            text.alignment = TextAnchor.MiddleCenter;

            return text;
        }

        #endregion

        #region Button

        /// <summary>
        /// Creates a white background at 175/255 alpha with a label that fills the button, then
        /// adds onClick as a listener.
        /// </summary>
        static public Button AddButton(RectTransform parent, string label, UnityAction onClick)
        {
            var obj = AddObject("Button", parent, out var tran);

            obj.AddComponent<Image>().color = new Color32(255, 255, 255, 175);
            var btn = obj.AddComponent<Button>();

            AddText(tran, Vector2.zero, Vector2.one).text = label;

            btn.onClick.AddListener(onClick);

            return btn;
        }

        #endregion

        #region Toggle

        /// <summary>
        /// The Flag child has zero sizeDelta, so its size follows its anchors alone.
        /// ChangeToggle.OnChange moves those anchors to show the state.
        /// </summary>
        static public Toggle AddToggle(RectTransform parent, string label, bool isOn, System.Action<ChangeToggle, bool> onChange)
        {
            var obj = AddObject("Toggle", parent, out var tran);

            obj.AddComponent<Image>().color = new Color(0.8f, 0.8f, 0.8f);
            var toggle = obj.AddComponent<Toggle>();
            toggle.toggleTransition = Toggle.ToggleTransition.None;

            // The flag is created before the label, so the label is the later sibling and is drawn
            // over the flag.
            var flag = AddObject("Flag", tran, out var flagTran);
            flagTran.sizeDelta = Vector2.zero;
            var options = new ChangeToggle
            {
                background = flag.AddComponent<Image>(),
                label = AddText(tran, Vector2.zero, Vector2.one)
            };

            toggle.targetGraphic = options.background;
            options.label.text = label;

            // isOn is set before the listener is attached, so this assignment does not call
            // OnChange.
            toggle.isOn = isOn;

            toggle.onValueChanged.AddListener(options.OnChange);

            // This manual call draws the initial state. onChange is subscribed only afterwards, so
            // the caller is not notified of the starting value.
            options.OnChange(isOn);
            options.OnChangeEvent += onChange;
            
            return toggle;
        }

        /// <summary>
        /// Links a toggle to its flag image and label. OnChange is registered on the toggle's
        /// onValueChanged and passes each change on to OnChangeEvent.
        /// </summary>
        public class ChangeToggle
        {
            public Image background;
            public Text label;

            public event System.Action<ChangeToggle, bool> OnChangeEvent;

            public void OnChange(bool isOn)
            {
                // When on, the flag covers the left half in green; when off, it covers the right
                // half in red.
                this.background.rectTransform.anchorMin = isOn ? Vector2.zero : new Vector2(0.5f, 0);
                this.background.rectTransform.anchorMax = isOn ? new Vector2(0.5f, 1) : Vector2.one;
                this.background.color = isOn ? new Color32(150, 220, 160, 255) : new Color32(215, 160, 160, 255);

                // Passes itself so handlers can reach the label and background.
                this.OnChangeEvent?.Invoke(this, isOn);
            }
        }

        #endregion

        #region ScrollRect

        /// <summary>
        /// The object holding the ScrollRect is also its viewport. It scrolls only vertically and
        /// is returned through viewTran, while the return value is the content that rows go into.
        /// </summary>
        static public RectTransform AddRectView(RectTransform parent, float contentHeight, out RectTransform viewTran)
        {
            var obj = AddObject("RectView", parent, out viewTran);
            viewTran.pivot = new Vector2(0.5f, 1);

            var scroll = obj.AddComponent<ScrollRect>();
            scroll.horizontal = false;
            scroll.viewport = viewTran;

            obj.AddComponent<Image>().color = new Color(0.8f, 0.8f, 0.8f, 0.3f);
            // The Mask uses the Image's area to clip content outside the view. The Image is also
            // the faint 0.3-alpha background.
            obj.AddComponent<Mask>();

            AddObject("Content", viewTran, out var content);

            // The content is pinned to the top edge at full width with a fixed height. For
            // example, contentHeight 500 in a view 300 tall leaves 200 units to scroll, starting
            // from the top.
            content.pivot = new Vector2(0.5f, 1);
            content.sizeDelta = new Vector2(0, contentHeight);

            content.anchorMin = Vector2.up;
            content.anchorMax = Vector2.one;
            scroll.content = content;

            return content;
        }

        #endregion

        #region InputField

        /// <summary>
        /// The text child fills the field. Rich text is off so typed markup stays literal, and the
        /// field shows no transition effect.
        /// </summary>
        static public InputField AddInputField(RectTransform parent)
        {
            var obj = AddObject("InputField", parent, out var tran);
            obj.AddComponent<Image>();
            var input = obj.AddComponent<InputField>();
            var text = AddText(tran, Vector2.zero, Vector2.one);
            text.supportRichText = false;
            input.textComponent = text;
            input.transition = Selectable.Transition.None;

            return input;
        }

        #endregion
    }
}
