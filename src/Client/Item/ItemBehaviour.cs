/*
 * Drives one falling item's visuals, movement and pickup. Awake caches the transform and finds the
 * Model, ModelFly and Label widgets. Update moves the item down the screen and hands it to
 * ItemManager for deletion once it passes the bottom. Touching a plane passes the item to
 * ItemManager.ProcessPlaneItem. SetGameObjectDisappear plays a shrink-toward-the-plane coroutine
 * and then deactivates the object.
 */
namespace Client.Item
{
	using Client.Plane;
	using Client.UI;
	using Client.UI.UICommon;
	using Common;
	using System.Collections;
	using System.Collections.Generic;
	using UILib.Export;
	using UnityEngine;

	class ItemBehaviour : MonoBehaviour
	{
		private float m_fSpeed = 100;
		/// <summary>
		/// 速度
		/// </summary>
		public float Speed
		{
			get { return m_fSpeed; }
			set { m_fSpeed = value; }
		}

		private Vector2 m_vec2Direction = Vector2.up;
		/// <summary>
		/// 方向
		/// </summary>
		public Vector2 Direction
		{
			get
			{
				return m_vec2Direction;
			}
			set
			{
				m_vec2Direction = value.normalized;
				// Before Awake has cached the transform, the direction is only stored and no
				// rotation is applied.
				if (null != m_transformCached)
				{
					Vector3 vec3 = m_vec2Direction;
					// A y near zero is raised to 0.01 so the division stays finite. For example,
					// (1,0) gives atan(100) ≈ 89.4°, so z ≈ -89.4.
					if (vec3.y > -0.01f && vec3.y < 0.01f)
					{
						vec3.y = 0.01f;
					}
					// Rotation about z is -atan(x/y) in degrees. For example, (1,1) normalises to
					// (0.707,0.707), atan(1) = 45°, so z = -45.
					float fValue = Mathf.Atan(vec3.x / vec3.y);
					fValue *= 180f / Mathf.PI;
					m_transformCached.localEulerAngles = new Vector3(0, 0, -fValue);
				}
			}
		}
		/// <summary>
		/// m_strSpriteName
		/// </summary>
		private string m_strSpriteName;
		/// <summary>
		/// SetLabel
		/// </summary>
		/// <param name="strInfo"></param>
		public void SetLabel(string strInfo)
		{
			if (null != m_xuiLabel)
			{
				m_xuiLabel.SetText(strInfo);
			}
		}
		/// <summary>
		/// SetSprite
		/// </summary>
		/// <param name="strSpriteName"></param>
		public void SetSprite(string strSpriteName)
		{
			m_strSpriteName = strSpriteName;
			if (null != m_xuiSprite)
			{
				m_xuiSprite.SetSprite(strSpriteName);
			}
			if (null != m_xuiSpriteFly)
			{
				// The fly sprite is always set to "Fly_big", whatever sprite name is passed.
				m_xuiSpriteFly.SetSprite("Fly_big");
			}
		}
		public void SetEnable(bool enabled)
		{
			// Reuses the name stored by the last SetSprite. A disabled item shows that name with
			// "_gray" appended, so sprite X becomes X_gray.
			if (!enabled)
				m_xuiSprite.SetSprite(m_strSpriteName + "_gray");
			else
				m_xuiSprite.SetSprite(m_strSpriteName);
		}

		/// <summary>
		/// m_transformCached
		/// </summary>
		private Transform m_transformCached = null;
		/// <summary>
		/// m_transformCached
		/// </summary>
		public Transform TransformCached
		{
			get
			{
				return m_transformCached;
			}
		}
		/// <summary>
		/// m_GameObjectCached
		/// </summary>
		private GameObject m_gameObjectCached = null;
		/// <summary>
		/// m_gameObjectCached
		/// </summary>
		public GameObject GameObjectCached
		{
			get
			{
				return m_gameObjectCached;
			}
		}
		/// <summary>
		/// m_xuiSprite
		/// </summary>
		private IXUISprite m_xuiSprite = null;
		/// <summary>
		/// m_xuiSpriteFly
		/// </summary>
		private IXUISprite m_xuiSpriteFly = null;
		/// <summary>
		/// m_xuiLabel
		/// </summary>
		private IXUILabel m_xuiLabel = null;
		/// <summary>
		/// m_item
		/// </summary>
		private Item m_item;
		/// <summary>
		/// m_item
		/// </summary>
		public Item Item { get => m_item; set => m_item = value; }

		/// <summary>
		/// m_boxCollider
		/// </summary>
		private BoxCollider2D m_boxCollider = null;
		void Update()
		{
			// Movement is always straight down, separate from Direction. At the default speed of
			// 100 and a 0.016 s frame, the item falls 1.6 units.
			float fOffset = m_fSpeed * Time.deltaTime;
			Vector3 v3Direction = new Vector3(0f, -1.0f, 0f);
			m_transformCached.localPosition += v3Direction * fOffset;
			// Once below the negative half screen length the item is hidden and removed from
			// ItemManager; a collected one is left to its shrink.
			if (null != Item && m_transformCached.localPosition.y < -DlgBase<DlgBackGround, DlgBackGroundBehaviour>.singleton.ScreenHalfLength)
			{
				gameObject.SetActive(false);

				ItemManager.singleton.DeleteItem(Item, null);
			}
		}
		/// <summary>
		/// 
		/// </summary>
		/// <param name="other"></param>
		void OnTriggerEnter2D(Collider2D other)
		{
			PlaneBehaviour planeBehaviourOther = other.gameObject.GetComponent<PlaneBehaviour>();
			if (null == planeBehaviourOther)
			{
				return;
			}
			if (planeBehaviourOther.PlaneBase.BulletId == ItemManager.singleton.SuperLaserID)//超级雷达是不可吸取的
			{
				return;
			}

			ItemManager.singleton.ProcessPlaneItem(Item, planeBehaviourOther.PlaneBase);
		}
		public void SetGameObjectDisappear(PlaneBase plane)
		{
			// Stops any shrink already running so two coroutines never animate this item at once.
			// The activeSelf check means nothing starts on an inactive object.
			StopAllCoroutines();
			if (gameObject.activeSelf)
				StartCoroutine(ResetItemObject(plane));
		}
		IEnumerator ResetItemObject(PlaneBase plane)
		{
			GameObject go = gameObject;
			Transform trans = go.transform;

			// Each frame, x and y scale drop by 10 × deltaTime, and the item moves a fifth of the
			// remaining gap toward the plane's RealPos3D. From scale 1 at 60 fps, each step is
			// about 0.167, so the shrink takes about six frames.
			while (trans.localScale.x > 0)
			{
				Vector3 scale = trans.localScale;
				float offset = Time.deltaTime * 10;
				scale.x -= offset;
				scale.y -= offset;
				if(scale.x>0)
				{
					trans.localScale = scale;
					Vector3 v3 = (plane.RealPos3D - m_transformCached.position) / 5;
					m_transformCached.position += v3;
				}
				else
				{
					break;
				}

				yield return new WaitForEndOfFrame();
			}

			// Scale is reset to one before deactivation, so a later reactivation starts at full
			// size.
			trans.localScale = Vector3.one;
			go.SetActive(false);
		}
		/// <summary>
		/// Awake
		/// </summary>
		void Awake()
		{
			// The cached object and transform back TransformCached and GameObjectCached, and the
			// Direction setter and Update rely on them.
			m_gameObjectCached = gameObject;
			m_transformCached = transform;

			Transform tf = transform.Find("Model");
			Transform tfFly = transform.Find("ModelFly");
			if (null != tf)
			{
				m_xuiSprite = tf.GetComponent("XUISprite") as IXUISprite;
			}
			if (null != tfFly)
			{
				m_xuiSpriteFly = tfFly.GetComponent("XUISprite") as IXUISprite;
			}
			// Each missing child widget is logged and replaced with one from WidgetFactory, so all
			// three fields are assigned before Init is called on them.
			if (null == m_xuiSprite)
			{
				XLog.Log.Error("null == m_xuiSprite");

				m_xuiSprite = WidgetFactory.CreateWidget<IXUISprite>();
			}
			if (null == m_xuiSpriteFly)
			{
				XLog.Log.Error("null == m_xuiSpriteFly");

				m_xuiSpriteFly = WidgetFactory.CreateWidget<IXUISprite>();
			}
			XUIObjectBase xuiObjectBase = m_xuiSprite as XUIObjectBase;
			xuiObjectBase.Init();
			xuiObjectBase = m_xuiSpriteFly as XUIObjectBase;
			xuiObjectBase.Init();

			Transform tfLabel = transform.Find("Label");
			if (null != tfLabel)
			{
				m_xuiLabel = tfLabel.GetComponent("XUILabel") as IXUILabel;
			}
			if (null == m_xuiLabel)
			{
				XLog.Log.Error("null == m_xuiLabel");

				m_xuiLabel = WidgetFactory.CreateWidget<IXUILabel>();
			}
			xuiObjectBase = m_xuiLabel as XUIObjectBase;
			xuiObjectBase.Init();
			m_boxCollider = m_transformCached.GetComponent<BoxCollider2D>();
		}
	}
}
