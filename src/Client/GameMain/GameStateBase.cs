/*
 * Base game state whose enter, leave, later-leave and per-frame hooks all do nothing by default.
 */
namespace Client.GameMain
{
	/// <summary>
	/// GameStateBase
	/// </summary>
	class GameStateBase
	{
		public virtual void OnEnter()
		{
		}
		public virtual void OnLeave()
		{

		}
		public virtual void OnLaterLeave()
		{

		}
		public virtual void Update()
		{
		}
	}
}
