/*
 * Drives shooting from the fire button. Pressing it sets a flag and logs an analytics event,
 * releasing it clears the flag, and Update calls PlaneRole.Shot on every frame while the flag is
 * set. GetControlCenterPos returns the button's world position, or Vector3.zero when there is no
 * button.
 */
using Client.UI.UICommon;
using UnityEngine;
using Common;
using Client.Plane;
using norleTia;
using norleTia.Platform;

namespace Client.UI
{
    /// <summary>
    /// 射击
    /// </summary>
    public class DlgControl : DlgBase<DlgControl, DlgControlBehaviour>
    {
        public override string fileName
        {
            get { return "DlgControl"; }
        }

        public override int layer
        {
            get { return 0; }
        }



        public override void Init()
        {
           
        }
        public override void Reset()
        {

        }
        public override void RegisterEvent()
        {
            uiBehaviour.m_Button_Fire.RegisterClickEventHandler(OnButtonFireClick);
            uiBehaviour.m_Button_Fire.RegisterPressDownEventHandler(OnButtonFirePressDown);
            uiBehaviour.m_Button_Fire.RegisterPressUpEventHandler(OnButtonFirePressUp);
        }
        public override void Update()
        {
            base.Update();

            // Shot is invoked once per frame while the button is held, so the number of calls
            // follows the frame rate.
            if (m_bIsShooting)
            {
                PlaneRole.singleton.Shot();
            }
        }

        /// <summary>
        /// The click itself does nothing; firing depends only on the press-down and press-up
        /// handlers.
        /// </summary>
        private bool OnButtonFireClick(IXUIObject uiObject)
        {
            return true;
        }
        private bool OnButtonFirePressDown( IXUIObject uiObject )
        {
            m_bIsShooting = true;
            PluginToolWrapper.singleton.LogBehaviour(GameAnalyticsSDK.GABehaviour.GABehaviourDidAttackLikeButton);
            return true;
        }
        private bool OnButtonFirePressUp(IXUIObject uiObject)
        {
            m_bIsShooting = false;
            return true;
        }

        public Vector3 GetControlCenterPos()
        {
            if (null == uiBehaviour.m_Button_Fire)
                return Vector3.zero;
            return uiBehaviour.m_Button_Fire.CachedTransform.position;
        }

        private bool m_bIsShooting = false;
    }
}
