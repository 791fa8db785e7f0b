/*
 * Runs a two-step tutorial overlay that pauses the game and points first at the joystick, then at
 * the control button. Each frame, Update moves the highlight sprites onto the live center of the
 * control that uiBehaviour.m_index selects. The click handler advances the step: at step 0 it
 * resumes time and lets DlgGuideBehaviour wait two seconds before pausing again on step 1, and at
 * step 1 it closes the guide and opens the battle screen with enemy updates switched on.
 */
using Common;
using UnityEngine;
using Client.UI.UICommon;
using Client.Plane;
namespace Client.UI
{
    public class DlgGuide : DlgBase<DlgGuide, DlgGuideBehaviour>
    {
        public override string fileName { get { return "DlgGuide"; } }

        public override int layer { get { return -1; } }

        public override void Init()
        {
        }

        public override void Reset()
        { 
        
        }

        public override void RegisterEvent()
        {
            uiBehaviour.m_Button_Click.RegisterClickEventHandler(OnButtonClick);
        }

        protected override void OnShow()
        {
            // The guide opens paused, and the right-hand prompt stays hidden until the behaviour's
            // delayed step change shows it.
            Time.timeScale = 0;
            uiBehaviour.m_Sprite_RightCircle.SetVisible(false);
            uiBehaviour.m_Sprite_RightWords.SetVisible(false);
        }

        public override void Update()
        {
            base.Update();
            // The target center is read again every frame, so the highlight follows the control if
            // it moves.
            if (0 == uiBehaviour.m_index)
                SetCircleLeftPosition();
            else
                SetCircleRightPosition();
        }

        bool OnButtonClick(IXUIObject uiObject)
        {
            // Time has to run before the two-second wait starts, because that wait counts scaled
            // time and would never finish at a time scale of zero.
            if (0 == uiBehaviour.m_index)
            {
                Time.timeScale = 1;
                uiBehaviour.AddIndexBySeconds(2);
            }
            else if (1 == uiBehaviour.m_index)
            {
                Time.timeScale = 1;
                SetVisible(false);
                DlgBattleInfo.singleton.SetVisible(true);
                Singleton<PlaneManager>.singleton.bUpdateEnemy = true;
            }
            return true;
        }

        void SetCircleLeftPosition()
        {
            Vector3 pos = DlgJoyStick.singleton.GetJoySticksCenterPos();
            Vector3 originPos = uiBehaviour.m_Sprite_LeftCircle.CachedTransform.position;
            originPos.x = pos.x;
            originPos.y = pos.y;
            uiBehaviour.m_Sprite_LeftCircle.CachedTransform.position = originPos;
            uiBehaviour.m_Sprite_Joy.CachedTransform.position = originPos;
            // The arrow sits 0.5 world units above the circle center and the words sit 0.8 above
            // it (0.5 plus 0.3), while z keeps the circle's own depth.
            originPos.y +=0.5f;
            uiBehaviour.m_Sprite_Arrow.CachedTransform.position = originPos;
            originPos.y +=0.3f;
            uiBehaviour.m_Sprite_LeftWords.CachedTransform.position = originPos;
        }

        void SetCircleRightPosition()
        {
            Vector3 pos = DlgControl.singleton.GetControlCenterPos();
            Vector3 originPos = uiBehaviour.m_Sprite_RightCircle.CachedTransform.position;
            originPos.x = pos.x;
            originPos.y = pos.y;
            uiBehaviour.m_Sprite_RightCircle.CachedTransform.position = originPos;
            originPos.y += 0.5f;
            uiBehaviour.m_Sprite_Arrow.CachedTransform.position = originPos;
            originPos.y += 0.3f;
            uiBehaviour.m_Sprite_RightWords.CachedTransform.position = originPos;
        }
    }
}
