using System.Collections.Generic;
using UnityEngine;
using Utility.Export;

namespace Client.UI.UICommon
{
    /// <summary>
    /// What UIManager needs from a dialog, whatever its types.
    /// </summary>
    internal interface IUIDlg
    {
        string fileName { get; }
        int layer { get; }
        bool IsPersist { get; }
        bool Prepared { get; }
        bool IsVisible();
        void SetVisible(bool bIsVisible);
        void Update();
        void Unload();
    }

    /// <summary>
    /// One screen: loads its prefab "UI/fileName" once under the UI root, adds its behaviour, which
    /// binds the widgets, and shows or hides the whole tree.
    /// </summary>
    public abstract class DlgBase<TDlg, TBehaviour> : IUIDlg
        where TDlg : DlgBase<TDlg, TBehaviour>, new()
        where TBehaviour : DlgBehaviourBase
    {
        public static TDlg singleton
        {
            get
            {
                if (null == s_singleton)
                {
                    s_singleton = new TDlg();
                }
                return s_singleton;
            }
        }

        public abstract string fileName { get; }

        // Lower is in front; the dialog root's local z is set from it.
        public virtual int layer
        {
            get { return 0; }
        }

        public virtual uint Type
        {
            get { return (uint)EnumDlgType.eDlgType_AllState; }
        }

        // A persistent dialog stays open through UIManager.CloseAllDlg.
        public virtual bool IsPersist
        {
            get { return false; }
        }

        public bool Prepared
        {
            get { return m_bPrepared; }
        }

        public TBehaviour uiBehaviour
        {
            get { return m_uiBehaviour; }
        }

        public abstract void Init();
        public abstract void Reset();
        public abstract void RegisterEvent();

        /// <summary>
        /// Loads the prefab once: instance under the UI root named after fileName, hidden, then
        /// behaviour Init, the dialog's Init and RegisterEvent.
        /// </summary>
        public void Load()
        {
            if (m_bLoading || m_bPrepared)
            {
                return;
            }
            m_bLoading = true;

            Object asset = Resources.Load("UI/" + fileName);
            if (null == asset)
            {
                m_log.Error("dialog prefab not found: UI/" + fileName);
            }
            GameObject goDlg = Object.Instantiate(asset) as GameObject;
            goDlg.SetActive(false);
            goDlg.name = fileName;

            Transform transRoot = UIManager.singleton.UIRoot;
            if (null == transRoot)
            {
                m_log.Error("no UI root when loading " + fileName);
            }
            Transform transDlg = goDlg.transform;
            transDlg.parent = transRoot;
            transDlg.localPosition = new Vector3(0f, 0f, layer);
            transDlg.localScale = Vector3.one;
            transDlg.localRotation = Quaternion.identity;

            m_uiBehaviour = goDlg.AddComponent<TBehaviour>();
            m_uiBehaviour.Init();
            m_bPrepared = true;
            m_bLoading = false;
            UIManager.singleton.AddDlg(this);

            Init();
            RegisterEvent();
        }

        /// <summary>
        /// Shows or hides the dialog, loading it first when it is to be shown. OnShow runs when it
        /// turns visible.
        /// </summary>
        public virtual void SetVisible(bool bIsVisible)
        {
            if (bIsVisible && !m_bPrepared)
            {
                Load();
            }
            if (!m_bPrepared)
            {
                return;
            }
            bool bWasVisible = IsVisible();
            m_uiBehaviour.gameObject.SetActive(bIsVisible);
            if (bIsVisible && !bWasVisible)
            {
                OnShow();
            }
        }

        public bool IsVisible()
        {
            return m_bPrepared && null != m_uiBehaviour && m_uiBehaviour.gameObject.activeSelf;
        }

        /// <summary>
        /// Redraws the dialog's content; loads it first, so it can be filled before it is shown.
        /// </summary>
        public void Refresh()
        {
            if (!m_bPrepared)
            {
                Load();
            }
            if (m_bPrepared)
            {
                OnRefresh();
            }
        }

        // Called every frame by UIManager while the dialog is visible.
        public virtual void Update()
        {
        }

        // Called when the dialog turns visible.
        protected virtual void OnShow()
        {
        }

        // The content to redraw on Refresh.
        protected virtual void OnRefresh()
        {
        }

        /// <summary>
        /// Drops the loaded tree; the next Load starts over.
        /// </summary>
        void IUIDlg.Unload()
        {
            if (!m_bPrepared)
            {
                return;
            }
            Reset();
            if (null != m_uiBehaviour)
            {
                Object.Destroy(m_uiBehaviour.gameObject);
            }
            m_uiBehaviour = null;
            m_bPrepared = false;
        }

        private static TDlg s_singleton = null;
        private TBehaviour m_uiBehaviour = null;
        private bool m_bPrepared = false;
        private bool m_bLoading = false;
        private IXLog m_log = XLog.GetLog<TDlg>();
    }

    /// <summary>
    /// The component on a dialog's root that binds its widgets by path.
    /// </summary>
    public class DlgBehaviourBase : MonoBehaviour
    {
        /// <summary>
        /// Readies every widget in the dialog tree, hidden ones included. Behaviours bind their
        /// fields after calling this.
        /// </summary>
        public virtual void Init()
        {
            List<XUIObjectBase> listWidget = new List<XUIObjectBase>();
            XUIObjectBase.CollectWidgets(transform, listWidget);
            for (int i = 0; i < listWidget.Count; i++)
            {
                listWidget[i].Init();
            }
        }

        /// <summary>
        /// The widget on the node at path under the dialog root, or null.
        /// </summary>
        public IXUIObject GetUIObject(string strPath)
        {
            Transform trans = transform.Find(strPath);
            if (null == trans)
            {
                return null;
            }
            return trans.GetComponent<XUIObjectBase>();
        }
    }
}
