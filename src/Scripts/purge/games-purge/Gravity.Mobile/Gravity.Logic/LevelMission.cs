/*
 * Tracks one KPI-driven mission whose ID, state and counter are stored in a mission message, not
 * in this object. ReceiveEvent folds events of the matching KPI type into the counter by adding,
 * overwriting or keeping the maximum. Completed compares the counter with the mission-wide target,
 * and CurrentLevelCompleted compares it with the current-level target. A caller polls these checks
 * and then calls OnCurrentComplete or OnComplete, which set the state to Completed and raise the
 * matching event.
 */
namespace Gravity.IxvoVia
{
	using System;

	public class LevelMission : IObjective, ILevelObjective
	{
		#region SDK

		/// <summary>
		/// One logger is shared by all instances and is named after the declaring type, which is
		/// found by reflection.
		/// </summary>
		protected static readonly ILogger logger = new UnityLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);

		public event Action CurrentLevelMissionCompleted;

		public event Action MissionCompleted;

		#endregion

		#region  Mission Info

		public int MissionID
		{
			get
			{
				return this.message.MissionID;
			}

			set
			{
				this.message.MissionID = value;
			}
		}

		public MissionState State
		{
			get
			{
				return message.State;
			}

			set
			{
				message.State = value;
			}
		}

		public int CurrentValue
		{
			get
			{
				return message.CurrentValue;
			}

			set
			{
				message.CurrentValue = value;
			}
		}

		/// <summary>
		/// Only CurrentLevelCompleted uses this target, and callers can replace it; the
		/// mission-wide target stays in maxTargetValue.
		/// </summary>
		public long CurrentTargetValue;

		/// <summary>
		/// Returns the message itself, so a lookup by tag must pass that same message instance.
		/// </summary>
		public object Tag
		{
			get
			{
				return this.message;
			}
		}

		/// <summary>
		/// Ignores State, so this can stay true after OnComplete. For example, GreaterEqual with
		/// maxTargetValue 10 is true once CurrentValue reaches 10, and Less with the same target is
		/// true while the value is 9 or below.
		/// </summary>
		public bool Completed
		{
			get
			{
				switch (this.completeFunction)
				{
					case KPICompleteFunction.Never:
						return false;
					case KPICompleteFunction.Less:
						return this.CurrentValue < this.maxTargetValue;
					case KPICompleteFunction.LessEqual:
						return this.CurrentValue <= this.maxTargetValue;
					case KPICompleteFunction.Greater:
						return this.CurrentValue > this.maxTargetValue;
					case KPICompleteFunction.GreaterEqual:
						return this.CurrentValue >= this.maxTargetValue;
					case KPICompleteFunction.Equal:
						return this.CurrentValue == this.maxTargetValue;
					case KPICompleteFunction.NotEqual:
						return this.CurrentValue != this.maxTargetValue;
					case KPICompleteFunction.Always:
						return true;
					default:
						logger.Error("Unsupported function {0}", this.completeFunction);
						return false;
				}
			}
		}

		public bool CurrentLevelCompleted
		{
			get
			{
				// Once the state is Completed this check stays false, so the level completion is
				// not reported again while the state is unchanged.
				if (this.State == MissionState.Completed)
				{
					return false;
				}

				switch (this.completeFunction)
				{
					case KPICompleteFunction.Never:
						return false;
					case KPICompleteFunction.Less:
						return this.CurrentValue < CurrentTargetValue;
					case KPICompleteFunction.LessEqual:
						return this.CurrentValue <= CurrentTargetValue;
					case KPICompleteFunction.Greater:
						return this.CurrentValue > CurrentTargetValue;
					case KPICompleteFunction.GreaterEqual:
						return this.CurrentValue >= CurrentTargetValue;
					case KPICompleteFunction.Equal:
						return this.CurrentValue == CurrentTargetValue;
					case KPICompleteFunction.NotEqual:
						return this.CurrentValue != CurrentTargetValue;
					case KPICompleteFunction.Always:
						return true;
					default:
						logger.Error("Unsupported function {0}", this.completeFunction);
						return false;
				}
			}
		}
		#endregion

		private KPICompleteFunction completeFunction;
		private IMissionMessage message;
		private KPIType type;
		private KPIValueOperation valueOperation;
		private long maxTargetValue;

		public LevelMission(
			IMissionMessage message,
			KPIType type,
			KPIValueOperation valueOperation,
			KPICompleteFunction completeFunction,
			long maxTargetValue,
			long currentTargetValue
		)
		{
			this.message = message;
			this.type = type;
			this.valueOperation = valueOperation;
			this.completeFunction = completeFunction;
			this.maxTargetValue = maxTargetValue;
			this.CurrentTargetValue = currentTargetValue;
		}

		public void ReceiveEvent(KPIType type, int value)
		{
			if (this.type != type)
			{
				return;
			}

			switch (valueOperation)
			{
				case KPIValueOperation.Add:
					CurrentValue += value;
					break;
				case KPIValueOperation.Overwrite:
					CurrentValue = value;
					break;
				// Keeps the highest value seen. With CurrentValue 5, a value of 3 leaves 5 and a
				// value of 8 sets 8.
				case KPIValueOperation.OverTop:
					{
						if (value > CurrentValue)
						{
							CurrentValue = value;
						}
					}
					break;
				// Any other operation leaves the counter unchanged.
				default:
					break;
			}
		}

		#region Obj Status Change
		public void OnCurrentComplete()
		{
			// A wrong prior state is only logged; the state is still set to Completed below.
			if (State != MissionState.Uncompleted)
			{
				logger.Warn("Invalid mission state {0}", State);
			}

			State = MissionState.Completed;

			if (this.CurrentLevelMissionCompleted != null)
			{
				this.CurrentLevelMissionCompleted();
			}
		}

		public void OnComplete()
		{
			if (State != MissionState.Uncompleted)
			{
				logger.Warn("Invalid mission state {0}", State);
			}

			State = MissionState.Completed;
			if (this.MissionCompleted != null)
			{
				this.MissionCompleted();
			}

			logger.Info("Mission {0} completed", MissionID);
		}

		#endregion
	}
}
