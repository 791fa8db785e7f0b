using System.Collections.Generic;
using UnityEngine;
using Client.UI.UICommon;
using Utility.Export;

namespace Client.UI
{
    /// <summary>
    /// Base of all widgets. Receives the touch messages the UI camera sends to its object
    /// (OnPress, OnClick, OnDrag) and hands them to the registered handlers.
    /// </summary>
    public class XUIObjectBase : MonoBehaviour, IXUIObject
    {
        public Transform CachedTransform
        {
            get { return transform; }
        }

        public GameObject CachedGameObject
        {
            get { return gameObject; }
        }

        // Tint of the widget; its alpha is Alpha.
        public Color Color
        {
            get { return m_color; }
            set
            {
                m_color = value;
                m_color.a = Mathf.Clamp01(value.a);
            }
        }

        public float Alpha
        {
            get { return m_color.a; }
            set { m_color.a = Mathf.Clamp01(value); }
        }

        public bool IsEnabled
        {
            get { return m_bEnable; }
        }

        /// <summary>
        /// Readies the widget once per object; a copied widget is readied again.
        /// </summary>
        public void Init()
        {
            if (m_goInited == gameObject)
            {
                return;
            }
            m_goInited = gameObject;
            OnInit();
        }

        public void SetVisible(bool bVisible)
        {
            gameObject.SetActive(bVisible);
        }

        public bool IsVisible()
        {
            return gameObject.activeSelf;
        }

        public void SetEnable(bool bEnable)
        {
            m_bEnable = bEnable;
        }

        public void RegisterClickEventHandler(ClickEventHandler handler)
        {
            m_clickHandler = handler;
        }

        public void RegisterPressDownEventHandler(PressEventHandler handler)
        {
            m_pressDownHandler = handler;
        }

        public void RegisterPressUpEventHandler(PressEventHandler handler)
        {
            m_pressUpHandler = handler;
        }

        public void RegisterDragEventHandler(DragEventHandler handler)
        {
            m_dragHandler = handler;
        }

        // What a widget type sets up in Init.
        protected virtual void OnInit()
        {
        }

        protected virtual void OnClick()
        {
            if (!m_bEnable)
            {
                return;
            }
            if (null != m_clickHandler)
            {
                m_clickHandler(this);
            }
        }

        protected virtual void OnPress(bool bPressed)
        {
            // The touch is on the UI even when the widget is disabled.
            UIManager.singleton.OnWidgetPress(this, bPressed);
            if (!m_bEnable)
            {
                return;
            }
            if (bPressed)
            {
                if (null != m_pressDownHandler)
                {
                    m_pressDownHandler(this);
                }
            }
            else if (null != m_pressUpHandler)
            {
                m_pressUpHandler(this);
            }
        }

        protected virtual void OnDrag(Vector2 delta)
        {
            if (!m_bEnable)
            {
                return;
            }
            if (null != m_dragHandler)
            {
                m_dragHandler(this, delta);
            }
        }

        /// <summary>
        /// Every widget in the tree under trans, trans included, hidden ones too, parents first.
        /// </summary>
        public static void CollectWidgets(Transform trans, List<XUIObjectBase> listWidget)
        {
            XUIObjectBase widget = trans.GetComponent<XUIObjectBase>();
            if (null != widget)
            {
                listWidget.Add(widget);
            }
            for (int i = 0; i < trans.childCount; i++)
            {
                CollectWidgets(trans.GetChild(i), listWidget);
            }
        }

        protected static IXLog s_log = XLog.GetLog<XUIObjectBase>();

        private Color m_color = Color.white;
        private bool m_bEnable = true;
        // Runtime state, not copied with the widget (as Unity would not serialize it).
        [System.NonSerialized]
        private GameObject m_goInited = null;
        private ClickEventHandler m_clickHandler = null;
        private PressEventHandler m_pressDownHandler = null;
        private PressEventHandler m_pressUpHandler = null;
        private DragEventHandler m_dragHandler = null;
    }

    public class XUIButton : XUIObjectBase, IXUIButton
    {
    }

    /// <summary>
    /// A node that shows or hides the widgets under it together.
    /// </summary>
    public class XUIGroup : XUIObjectBase, IXUIGroup
    {
    }

    public class XUILabel : XUIObjectBase, IXUILabel
    {
        public string text
        {
            get { return m_strText; }
            set { m_strText = (null == value) ? string.Empty : value; }
        }

        public void SetText(string strText)
        {
            text = strText;
        }

        public string GetText()
        {
            return m_strText;
        }

        private string m_strText = string.Empty;
    }

    /// <summary>
    /// A sprite from the atlas. There is no atlas art here: the sprite name is kept, and the
    /// outer rect comes from width and height.
    /// </summary>
    public class XUISprite : XUIObjectBase, IXUISprite
    {
        public string spriteName
        {
            get { return m_strSpriteName; }
            set { m_strSpriteName = (null == value) ? string.Empty : value; }
        }

        public int width
        {
            get { return m_nWidth; }
            set { m_nWidth = Mathf.Max(0, value); }
        }

        public int height
        {
            get { return m_nHeight; }
            set { m_nHeight = Mathf.Max(0, value); }
        }

        public Rect outer
        {
            get { return new Rect(0f, 0f, m_nWidth, m_nHeight); }
        }

        public void SetSprite(string strSpriteName)
        {
            spriteName = strSpriteName;
        }

        private string m_strSpriteName = string.Empty;
        private int m_nWidth = 0;
        private int m_nHeight = 0;
    }

    /// <summary>
    /// A text field: text like a label; a tap selects it and goes to the click handler. While
    /// selected it takes the typed characters, a backspace removing the last one, until hidden.
    /// </summary>
    public class XUIInput : XUILabel, IXUIInput
    {
        protected override void OnClick()
        {
            m_bSelected = IsEnabled;
            base.OnClick();
        }

        void Update()
        {
            if (!m_bSelected)
            {
                return;
            }
            foreach (char c in Input.inputString)
            {
                if ('\b' != c)
                {
                    text += c;
                }
                else if (text.Length > 0)
                {
                    text = text.Substring(0, text.Length - 1);
                }
            }
        }

        void OnDisable()
        {
            m_bSelected = false;
        }

        private bool m_bSelected = false;
    }

    /// <summary>
    /// A tap toggles the box, then the check handler and the click handler run.
    /// </summary>
    public class XUICheckBox : XUIObjectBase, IXUICheckBox
    {
        public bool bChecked
        {
            get { return m_bChecked; }
            set { m_bChecked = value; }
        }

        public void RegisterOnCheckEventHandler(CheckEventHandler handler)
        {
            m_checkHandler = handler;
        }

        protected override void OnClick()
        {
            if (!IsEnabled)
            {
                return;
            }
            m_bChecked = !m_bChecked;
            if (null != m_checkHandler)
            {
                m_checkHandler(this);
            }
            base.OnClick();
        }

        private bool m_bChecked = false;
        private CheckEventHandler m_checkHandler = null;
    }

    public class XUIProgress : XUIObjectBase, IXUIProgress
    {
        public float value
        {
            get { return m_fValue; }
            set { m_fValue = Mathf.Clamp01(value); }
        }

        private float m_fValue = 0f;
    }

    /// <summary>
    /// Shows a texture loaded from Resources, cut by uvRect.
    /// </summary>
    public class XUIPicture : XUIObjectBase, IXUIPicture
    {
        public Texture MainTexture
        {
            get { return m_texture; }
        }

        public Rect uvRect
        {
            get { return m_rectUV; }
            set { m_rectUV = value; }
        }

        public void SetTexture(string strPath)
        {
            m_texture = Resources.Load(strPath) as Texture;
            if (null == m_texture)
            {
                s_log.Error("texture not found: " + strPath);
            }
        }

        private Texture m_texture = null;
        private Rect m_rectUV = new Rect(0f, 0f, 1f, 1f);
    }
}
