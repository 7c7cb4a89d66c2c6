/*
 * Tracks one objective whose progress lives in the wrapped mission message: MissionID, State and
 * CurrentValue read and write straight through to it. ReceiveEvent ignores KPI events of other
 * types and folds the value in by the value operation. Completed then compares CurrentValue with
 * the target by the complete function. ReceiveEvent neither checks Completed nor calls OnComplete,
 * so these are separate steps. OnComplete marks the state Completed and raises MissionCompleted.
 */
namespace Gravity.IxvoVia
{
	using System;

	/// <summary>
	/// A one-target mission (daily, star, activity, VIP, tutorial): counts the KPI events of its type into the
	/// mission message and is completed when the value meets the target by the KPI's complete function.
	/// </summary>
	public class Mission : IObjective
	{
		protected static readonly ILogger logger = new UnityLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);

		public event Action MissionCompleted;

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

		public object Tag
		{
			get
			{
				return this.message;
			}
		}

		public bool Completed
		{
			get
			{
				// CurrentValue widens to long to compare with the long target. For example
				// GreaterEqual with target 10 is true at 10, and Less with target 3 is true at 2.
				// An unknown function logs an error and never completes.
				switch (this.completeFunction)
				{
					case KPICompleteFunction.Never:
						return false;
					case KPICompleteFunction.Less:
						return this.CurrentValue < this.targetValue;
					case KPICompleteFunction.LessEqual:
						return this.CurrentValue <= this.targetValue;
					case KPICompleteFunction.Greater:
						return this.CurrentValue > this.targetValue;
					case KPICompleteFunction.GreaterEqual:
						return this.CurrentValue >= this.targetValue;
					case KPICompleteFunction.Equal:
						return this.CurrentValue == this.targetValue;
					case KPICompleteFunction.NotEqual:
						return this.CurrentValue != this.targetValue;
					case KPICompleteFunction.Always:
						return true;
					default:
						logger.Error("Unsupported function {0}", this.completeFunction);
						return false;
				}
			}
		}

		private IMissionMessage message;
		private KPIType type;
		private KPIValueOperation valueOperation;
		private KPICompleteFunction completeFunction;
		private long targetValue;

		public Mission(
			IMissionMessage message,
			KPIType type,
			KPIValueOperation valueOperation,
			KPICompleteFunction completeFunction,
			long targetValue
		)
		{
			this.message = message;
			this.type = type;
			this.valueOperation = valueOperation;
			this.completeFunction = completeFunction;
			this.targetValue = targetValue;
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
				// Keeps the highest value seen: at 5, a value of 3 leaves 5 and a value of 8 sets
				// 8.
				case KPIValueOperation.OverTop:
					if (value > CurrentValue)
					{
						CurrentValue = value;
					}
					break;
				default:
					break;
			}
		}

		public void OnComplete()
		{
			// A wrong state is only logged; on every call the state is still set and the event
			// raised again.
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
	}
}
