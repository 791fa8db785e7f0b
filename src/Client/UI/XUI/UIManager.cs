using System.Collections.Generic;
using UnityEngine;
using Client.UI.UICommon;
using Utility.Export;

namespace Client.UI
{
    /// <summary>
    /// Keeps the UI root and camera, the loaded dialogs (updating the visible ones every frame),
    /// the state of the current touch and the alpha tweens.
    /// </summary>
    public class UIManager : global::Common.Singleton<UIManager>
    {
        public const int TouchIdNone = -100;
        public const int TouchIdMouse = -1;

        public Transform UIRoot
        {
            get { return m_transUIRoot; }
        }

        public Camera UICamera
        {
            get { return m_cameraUI; }
        }

        public IMouseOrTouch CurrentTouch
        {
            get { return m_touch; }
        }

        // -1 while a press is held, TouchIdNone otherwise.
        public int CurrentTouchID
        {
            get { return m_nTouchId; }
        }

        // True while a press that began on a widget is held.
        public bool IsAnyTouchInUI
        {
            get { return m_bTouchInUI; }
        }

        public bool IsEventProcessed
        {
            get { return m_bEventProcessed; }
            set { m_bEventProcessed = value; }
        }

        /// <summary>
        /// Keeps the UI root; the UI camera comes from the tool.
        /// </summary>
        public void Init(IXUITool tool, Transform uiRoot)
        {
            m_transUIRoot = uiRoot;
            m_cameraUI = null;
            if (null != tool)
            {
                m_cameraUI = tool.GetUICamera();
            }
            else
            {
                m_log.Error("no XUITool on the UI root");
            }
            if (null == m_cameraUI)
            {
                m_log.Error("no UI camera under the UI root");
            }
        }

        /// <summary>
        /// Updates every visible dialog, back to front, then advances the alpha tweens.
        /// </summary>
        public void Update()
        {
            // Dialogs may show, hide or load others while updating.
            List<IUIDlg> listDlg = new List<IUIDlg>(m_listDlg);
            for (int i = 0; i < listDlg.Count; i++)
            {
                IUIDlg dlg = listDlg[i];
                if (!dlg.Prepared || !dlg.IsVisible())
                {
                    continue;
                }
                dlg.Update();
            }

            float fDelta = Time.deltaTime;
            for (int i = 0; i < m_listTween.Count; i++)
            {
                m_listTween[i].Advance(fDelta);
            }
        }

        /// <summary>
        /// Drops the finished tweens and those whose widget is gone.
        /// </summary>
        public void FixedUpdate()
        {
            m_listTween.RemoveAll(delegate(AlphaTween tween) { return tween.IsDone; });
        }

        /// <summary>
        /// Destroys every loaded dialog and forgets it.
        /// </summary>
        public void Clear()
        {
            List<IUIDlg> listDlg = new List<IUIDlg>(m_listDlg);
            m_listDlg.Clear();
            for (int i = 0; i < listDlg.Count; i++)
            {
                listDlg[i].Unload();
            }
            m_listTween.Clear();
            m_bTouchInUI = false;
            m_nTouchId = TouchIdNone;
            m_log.Debug("UI cleared");
        }

        /// <summary>
        /// Hides every visible dialog that is not persistent.
        /// </summary>
        public void CloseAllDlg(uint unTag)
        {
            List<IUIDlg> listDlg = new List<IUIDlg>(m_listDlg);
            for (int i = 0; i < listDlg.Count; i++)
            {
                IUIDlg dlg = listDlg[i];
                if (dlg.IsVisible() && !dlg.IsPersist)
                {
                    dlg.SetVisible(false);
                }
            }
            m_log.Debug("CloseAllDlg " + (EnumCloseDlgTag)unTag);
        }

        /// <summary>
        /// There is no tooltip dialog: the request is logged.
        /// </summary>
        public void ShowTooltip(string strText, bool bShow)
        {
            m_log.Debug("tooltip " + (bShow ? "shown: " + strText : "hidden"));
        }

        /// <summary>
        /// Fades the widget on go from its alpha now to fAlpha, linearly over fDuration seconds of
        /// game time. A new tween on the same widget replaces the old one.
        /// </summary>
        public void BeginTweenAlpha(GameObject go, float fDuration, float fAlpha)
        {
            if (null == go)
            {
                return;
            }
            XUIObjectBase widget = go.GetComponent<XUIObjectBase>();
            if (null == widget)
            {
                m_log.Error("BeginTweenAlpha: no widget on " + go.name);
                return;
            }
            m_listTween.RemoveAll(delegate(AlphaTween tween) { return tween.Widget == widget; });
            AlphaTween tweenNew = new AlphaTween(widget, fDuration, fAlpha);
            if (!tweenNew.IsDone)
            {
                m_listTween.Add(tweenNew);
            }
        }

        // A dialog has loaded; kept in layer order, back first.
        internal void AddDlg(IUIDlg dlg)
        {
            if (m_listDlg.Contains(dlg))
            {
                return;
            }
            int nPos = m_listDlg.Count;
            while (nPos > 0 && m_listDlg[nPos - 1].layer < dlg.layer)
            {
                nPos--;
            }
            m_listDlg.Insert(nPos, dlg);
        }

        // A widget got OnPress: the touch starts or ends at the pointer.
        internal void OnWidgetPress(XUIObjectBase widget, bool bPressed)
        {
            if (bPressed)
            {
                m_touch.Begin();
                m_bTouchInUI = true;
                m_nTouchId = TouchIdMouse;
            }
            else
            {
                m_bTouchInUI = false;
                m_nTouchId = TouchIdNone;
            }
        }

        /// <summary>
        /// The pointer as Input reports it.
        /// </summary>
        private class MouseOrTouch : IMouseOrTouch
        {
            public Vector2 Pos
            {
                get
                {
                    Vector3 pos = Input.mousePosition;
                    return new Vector2(pos.x, pos.y);
                }
            }

            public Vector2 TotalDelta
            {
                get { return Pos - m_vec2PressPos; }
            }

            public void Begin()
            {
                m_vec2PressPos = Pos;
            }

            private Vector2 m_vec2PressPos = Vector2.zero;
        }

        private class AlphaTween
        {
            public AlphaTween(XUIObjectBase widget, float fDuration, float fTo)
            {
                m_widget = widget;
                m_fFrom = widget.Alpha;
                m_fTo = fTo;
                m_fDuration = fDuration;
                if (m_fDuration <= 0f)
                {
                    Advance(0f);
                }
            }

            public XUIObjectBase Widget
            {
                get { return m_widget; }
            }

            public bool IsDone
            {
                get { return m_bDone || null == m_widget; }
            }

            public void Advance(float fDelta)
            {
                if (IsDone)
                {
                    return;
                }
                m_fElapsed += fDelta;
                float t = (m_fDuration > 0f) ? Mathf.Clamp01(m_fElapsed / m_fDuration) : 1f;
                m_widget.Alpha = Mathf.Lerp(m_fFrom, m_fTo, t);
                if (t >= 1f)
                {
                    m_bDone = true;
                }
            }

            private XUIObjectBase m_widget;
            private float m_fFrom;
            private float m_fTo;
            private float m_fDuration;
            private float m_fElapsed = 0f;
            private bool m_bDone = false;
        }

        private Transform m_transUIRoot = null;
        private Camera m_cameraUI = null;
        private List<IUIDlg> m_listDlg = new List<IUIDlg>();
        private List<AlphaTween> m_listTween = new List<AlphaTween>();
        private MouseOrTouch m_touch = new MouseOrTouch();
        private int m_nTouchId = TouchIdNone;
        private bool m_bTouchInUI = false;
        private bool m_bEventProcessed = false;
        private IXLog m_log = XLog.GetLog<UIManager>();
    }
}
