/*
 * Base for one scene step. CreateSceneStep turns a step XML element into a subclass chosen by its
 * type attribute, sets the optional time and lets Load read the rest. Scene then starts the step,
 * calls Update each frame and watches IsFinished. The base Update ends the step once Time seconds
 * have passed since Start. Subclasses override Load, Start, Update and Finish to add their own
 * behaviour.
 */
using System;
using System.Xml;
using UtilityTool;
using Utility.Export;

namespace Client.Scene
{
    //场景步骤基类
	class SceneStepBase : IDisposable
	{
		#region 成员访问器
        //每个Step步骤类型
        public EnumSceneStepType StepType
        {
            get { return m_eSceneStepType; }
        }

        //Step Scene
        public Scene Scene { get; set; }

        //时间(秒), 用于时间类型的Step作为时间间隔, 用于非时间类型作为超时标志
        public float Time { get; set; }

        //是否完成
        public bool IsFinished
        {
            get
            {
                return m_bFinished;
            }
        }

        //是否开始
        public bool IsStarted
        {
            get
            {
                return m_bStarted;
            }
        }      
		#endregion

		//根据Step的类型NodeStep创建特定的Step类型
        public static SceneStepBase CreateSceneStep(XmlNode node, Scene scene)
        {
            SceneStepBase result = null;

            try
            {
                // A node that is not an XmlElement throws on this cast, and the catch below turns
                // that into a logged null result.
                XmlElement elementStep = (XmlElement)node;
                //解析类型
                string typeStep = elementStep.GetAttribute("type");
                
                // Matching ignores case, so "EnemyBorn" and "enemyborn" are the same. "waittip" is
                // recognised but builds nothing, so it gives null without an error; any other
                // value is logged as unmatched.
                var type = typeStep.ToLower();

                switch (type)
                {
                    case "enemyborn":
                        result = new SceneStepEnemyBorn();
                        break;
                    case "waittip":
                        break;
                    default:
                        XLog.GetLog<SceneStepBase>().Error(string.Format("Can't Match Type:elementStep={0},{1}", typeStep, elementStep.OuterXml));
                        break;
                }

                if (null != result)
                {
                    result.Scene = scene;

                    if (elementStep.HasAttribute("time"))
                    {
                        // The time is parsed with the invariant culture, so "1.5" reads as 1.5
                        // seconds under any system locale. Text that is not a number throws, and
                        // the step is dropped as null.
                        result.Time = (float)Convert.ToDouble(elementStep.GetAttribute("time"), System.Globalization.CultureInfo.InvariantCulture);
                    }

                    //Load
                    bool bRet = result.Load(elementStep);
                    // A step whose Load rejects the element is logged and discarded, so a step
                    // that failed to load is never returned.
                    if (false == bRet)
                    {
                        XLog.GetLog<SceneStepBase>().Error(string.Format("tutorialStep.Load(elementStep):elementStep={0}", elementStep.OuterXml));
                        return null;
                    }
                }
            }
            catch (Exception e)
            {
                XLog.GetLog<SceneStepBase>().Fatal(e.ToString());
                return null;
            }

            return result;
        }

        protected EnumSceneStepType m_eSceneStepType = EnumSceneStepType.eSceneStepType_Undefined;
        private Scene m_scene = null;
        private bool m_bFinished = false;
        private bool m_bStarted = false;
        private float m_fStartTime = 0.0f;

        private bool m_bDisposed = false;

        private IXLog m_log = XLog.GetLog<SceneStepBase>();


        //构造函数
        public SceneStepBase()
        {
            m_eSceneStepType = EnumSceneStepType.eSceneStepType_Undefined;
        }

        //开始
        public virtual void Start()
        {
            // The timeout in Update measures from the start time recorded here.
            m_fStartTime = UnityEngine.Time.time;
            m_bStarted = true;
            m_log.Debug(string.Format("{0}: Start", StepType.ToString()));
        }

        //帧更新
        public virtual void Update()
        {
            //> 0时表示需要步骤一定时间完成, <0时表示没有此限制
            if (Time >= 0)
            {
                // Time defaults to 0, so a step with no time attribute and no overriding Update
                // finishes on the first Update after the frame it started in. Example: with Time 2
                // and a start at 10.0, the step finishes on the first Update where the clock is
                // past 12.0.
                if ((UnityEngine.Time.time - m_fStartTime) > Time)
                {
                    //覆盖子类不需要每帧更新
                    Finish(null);
                }                
            }
        }

        //复位
        public virtual void Reset()
        {
            // Clearing both flags lets Scene.Update start this step again if it is still the
            // current one, since Scene starts any step that is neither started nor finished.
            m_fStartTime = 0;
            m_bStarted = false;
            m_bFinished = false;
        }

        //完成
        public virtual bool Finish(object customObj)
        {
            // The finished flag is set before m_scene.Update is called. When m_scene is non-null,
            // the scene therefore sees this step as done and moves on within this call.
            m_bFinished = true;

            if (null != m_scene)
            {
                m_scene.Update();
            }

            return true;
        }

        //载入XML
        public virtual bool Load(XmlNode nodeStep)
        {
            return true;
        }



        //实现IDisposable

        //回收资源实例
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        //回收资源实例
        protected virtual void Dispose(bool disposing)
        {
            // Repeat calls return early. Subclasses that override this can release their own
            // resources when disposing is true.
            if (m_bDisposed)
            {
                return;
            }

            if (disposing)
            {
            }

            // Note disposing has been done.
            m_bDisposed = true;
        }
	}
}
