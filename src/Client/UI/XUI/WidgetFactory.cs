using UnityEngine;
using Client.UI;
using Client.UI.UICommon;

namespace UILib.Export
{
    /// <summary>
    /// Makes standalone widgets, which the behaviours use in place of a node missing from a prefab.
    /// </summary>
    public static class WidgetFactory
    {
        /// <summary>
        /// A new object carrying the XUI component for the widget interface T, readied; null for
        /// an unknown interface.
        /// </summary>
        public static T CreateWidget<T>() where T : class
        {
            GameObject go = new GameObject(typeof(T).Name);
            XUIObjectBase widget = AddWidget(go, typeof(T));
            if (null == widget)
            {
                XLog.GetLog<XUIObjectBase>().Error("WidgetFactory: no widget for " + typeof(T).Name);
                Object.Destroy(go);
                return null;
            }
            widget.Init();
            return widget as T;
        }

        private static XUIObjectBase AddWidget(GameObject go, System.Type type)
        {
            if (type == typeof(IXUIButton)) return go.AddComponent<XUIButton>();
            if (type == typeof(IXUILabel)) return go.AddComponent<XUILabel>();
            if (type == typeof(IXUISprite)) return go.AddComponent<XUISprite>();
            if (type == typeof(IXUIInput)) return go.AddComponent<XUIInput>();
            if (type == typeof(IXUICheckBox)) return go.AddComponent<XUICheckBox>();
            if (type == typeof(IXUIProgress)) return go.AddComponent<XUIProgress>();
            if (type == typeof(IXUIList)) return go.AddComponent<XUIList>();
            if (type == typeof(IXUIGroup)) return go.AddComponent<XUIGroup>();
            return null;
        }
    }
}

namespace Client.UI
{
    /// <summary>
    /// Sits on the UI root and finds the camera that draws the UI.
    /// </summary>
    public class XUITool : MonoBehaviour, IXUITool
    {
        public Camera GetUICamera()
        {
            return FindCamera(transform);
        }

        /// <summary>
        /// The first camera on the root or below it.
        /// </summary>
        public static Camera FindCamera(Transform trans)
        {
            Camera camera = trans.GetComponent<Camera>();
            if (null != camera)
            {
                return camera;
            }
            for (int i = 0; i < trans.childCount; i++)
            {
                camera = FindCamera(trans.GetChild(i));
                if (null != camera)
                {
                    return camera;
                }
            }
            return null;
        }
    }
}
