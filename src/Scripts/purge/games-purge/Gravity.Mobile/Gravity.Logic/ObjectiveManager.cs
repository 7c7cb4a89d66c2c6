/*
 * Holds the active objectives and sends each KPI event to every one of them. PostEvent collects
 * the level-completed and the fully completed objectives in one pass. It then runs the level
 * callbacks, removes the finished objectives, calls OnComplete on them and raises
 * ObjectiveStateChanged.
 */
namespace Gravity.IxvoVia
{
	using System;
	using System.Collections.Generic;

	public class ObjectiveManager
	{
		private List<IObjective> objectiveList;

		public event Action ObjectiveStateChanged;

		private static readonly ILogger logger = new UnityLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);

		public ObjectiveManager()
		{
			objectiveList = new List<IObjective>();
		}

		public void Reset()
		{
			objectiveList.Clear();
		}

		public void AddObjective(IObjective mission)
		{
			objectiveList.Add(mission);
		}

		public void RemoveObjective(IObjective mission)
		{
			objectiveList.Remove(mission);
		}

		/// <summary>
		/// The tags are compared by reference, so the exact tag instance must be passed. Returns
		/// null when no objective matches.
		/// </summary>
		public IObjective FindWithTag(object tag)
		{
			IObjective ret = objectiveList.Find(x => x.Tag == tag);
			return ret;
		}

		public void PostEvent(KPIType type, int value = 1)
		{
			{
				// 任务完成检查
				List<IObjective> completedList = null;
				// Both lists are created only when needed and stay null when nothing completes,
				// which skips the later steps.
				List<ILevelObjective> currentLevelCompletedList = null;

				foreach (var item in objectiveList)
				{
					item.ReceiveEvent(type, value);

					if (item.Completed)
					{
						if (completedList == null)
						{
							completedList = new List<IObjective>();
						}

						completedList.Add(item);
					}

					// 当前关卡已完成
					if (item is ILevelObjective)
					{
						var obj = item as ILevelObjective;

						if (obj.CurrentLevelCompleted)
						{
							if (currentLevelCompletedList == null)
							{
								currentLevelCompletedList = new List<ILevelObjective>();
							}

							currentLevelCompletedList.Add(obj);
						}
					}
				}

				// 当前关卡已完成的处理
				if (currentLevelCompletedList != null)
				{
					// Level callbacks run first, so an objective that meets both checks gets
					// OnCurrentComplete before OnComplete.
					foreach (var item in currentLevelCompletedList)
					{
						item.OnCurrentComplete();
					}

					currentLevelCompletedList.Clear();
				}

				if (completedList != null)
				{
					// Removal waits until the loop over objectiveList has ended, because removing
					// inside it would invalidate the enumerator.
					foreach (var item in completedList)
					{
						objectiveList.Remove(item);
					}

					foreach (var item in completedList)
					{
						item.OnComplete();
					}

					completedList.Clear();

					// Raised once per PostEvent, and only when at least one objective fully
					// completed; level completions alone do not raise it.
					if (this.ObjectiveStateChanged != null)
					{
						this.ObjectiveStateChanged();
					}
				}
			}
		}
	}
}
