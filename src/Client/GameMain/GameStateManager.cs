/*
 * Singleton state machine holding one login, one main and one game-over state instance, keyed by
 * EnumGameState. ChangeGameState leaves the current state, records the previous and new enum
 * values, then enters the new state. Update forwards the frame tick to the current state. It
 * starts at EGS_INITIAL with a plain GameStateBase whose hooks do nothing, so the first change
 * leaves a no-op state.
 */
namespace Client.GameMain
{
	using Client.Common;
	using global::Common;
	using System;
	using System.Collections.Generic;
	using UnityEngine;

	/// <summary>
	/// GameStateManager
	/// </summary>
	class GameStateManager : Singleton<GameStateManager>
	{
		/// <summary>
		/// GameState
		/// </summary>
		private EnumGameState m_eGameState = EnumGameState.EGS_INITIAL;
		/// <summary>
		/// GameState
		/// </summary>
		public EnumGameState EGameState
		{
			get
			{
				return m_eGameState;
			}
		}
		/// <summary>
		/// 上一个state
		/// </summary>
		private EnumGameState m_eGameStateOld = EnumGameState.EGS_INITIAL;
		/// <summary>
		/// 当前state
		/// </summary>
		private GameStateBase m_gameStateCurrent = new GameStateBase();
		/// <summary>
		/// ALLstate
		/// </summary>
		private Dictionary<EnumGameState, GameStateBase> m_dicAllState = new Dictionary<EnumGameState, GameStateBase>();
		/// <summary>
		/// log
		/// </summary>
		private Utility.Export.IXLog m_log = XLog.GetLog<GameStateManager>();

		/// <summary>
		/// 初始化构造
		/// </summary>
		public GameStateManager()
		{
			m_dicAllState[EnumGameState.EGS_LOGIN] = new GameStateLogin();
			m_dicAllState[EnumGameState.EGS_GAMEMAIN] = new GameStateGameMain();
			m_dicAllState[EnumGameState.EGS_GAMEOVER] = new GameStateGameOver();
		}
		public void ChangeGameState(EnumGameState eGameState)
		{
			// Asking for the state already active is logged as an error and ignored, so OnLeave
			// and OnEnter never rerun for the same state.
			if (eGameState == m_eGameState)
			{
				m_log.Error(string.Format("eGameState == m_eGameState:{0}", eGameState.ToString()));
				return;
			}
			// Only the three states added in the constructor are registered. Any other value, such
			// as EGS_INITIAL, returns silently with nothing changed.
			if (!m_dicAllState.TryGetValue(eGameState, out GameStateBase gameStateBase))
			{
				return;
			}

			try
			{
				// An exception from the old state's OnLeave is logged as fatal, but the switch
				// still goes ahead.
				m_gameStateCurrent.OnLeave();
			}
			catch (Exception exceptionOnLeave)
			{
				m_log.Fatal(exceptionOnLeave.ToString());
			}
			m_eGameStateOld = m_eGameState;
			m_eGameState = eGameState;
			m_gameStateCurrent = gameStateBase;

			try
			{
				m_gameStateCurrent.OnEnter();
			}
			catch (Exception exceptionOnChange)
			{
				m_log.Fatal(exceptionOnChange.ToString());
			}

		}
		public void Update()
		{
			if (null == m_gameStateCurrent)
			{
				return;
			}

			m_gameStateCurrent.Update();
		}
		/// <summary>
		/// 切换状态 callback
		/// </summary>
		public void OnChangeStateLoadFinish()
		{

		}
	}
}
