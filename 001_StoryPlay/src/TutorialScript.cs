/*
 * Runs tutorial scripts parsed from JSON into tasks of ordered actions. Each action has conditions
 * and commands that are looked up by name in handlers registered beforehand with AddCondition and
 * AddCommand. Evaluate is meant to be polled: for each task it finds the first action not yet
 * executed and tries it if Ready. Once no task has work left it drops the whole script, which
 * IsEnded then reports. A loop task resets all its actions to Ready after the last one finishes.
 */
using System;
using System.Collections.Generic;
using LitJson;

public class TutorialScript
{
	public enum State
	{
		Ready,
		Running,
		Executed,
	}

	public class Action
	{
		public JsonData[] conditions;
		public JsonData[] commands;
		public State status;
		
		public Action()
		{
			conditions = new JsonData[0];
			commands = new JsonData[0];
			status = TutorialScript.State.Ready;
		}
	}

	public class Task
	{
		public Action[] actions;
		public bool loop;

		public Task()
		{
			actions = new Action[0];
			loop = false;
		}
	}

	public class Tasks
	{
		public Task[] tasks;

		public Tasks()
		{
			tasks = new Task[0];
		}
	}

	public delegate bool ConditionProc(JsonData param);
	public delegate void CommandProc(JsonData param, System.Action endCB);

	private Dictionary<string,ConditionProc> conditionPred = new Dictionary<string,ConditionProc>();
	private Dictionary<string,CommandProc> commandPred = new Dictionary<string,CommandProc>();
	private Tasks taskList;

	public void SetScript(string script)
	{
		taskList = JsonMapper.ToObject<Tasks>(script);
	}

	public void ClearScript()
	{
		taskList = null;
	}

	public void AddCondition(string name, ConditionProc pred)
	{
		conditionPred[name] = pred;
	}
	
	public void RemoveCondition(string name)
	{
		conditionPred.Remove(name);
	}

	public void AddCommand(string name, CommandProc pred)
	{
		commandPred[name] = pred;
	}

	public void RemoveCommand(string name)
	{
		commandPred.Remove(name);
	}

	public bool IsEnded
	{
		get
		{
			return taskList == null;
		}
	}

	public bool Evaluate()
	{
		if(taskList != null)
		{
			// ended stays true only when every task reached one of the continue statements below.
			bool ended = true;
			foreach (var task in taskList.tasks)
			{
				int index = Utility.IndexOf(task.actions,
					(Action act) => act.status != State.Executed);
				if(index == -1)
				{
					if(task.loop)
					{
						index = 0;
						Array.ForEach(task.actions,
							(Action act) => act.status = State.Ready);
					}
					else
					{
						continue;
					}
				}
				
				var action = task.actions[index];
				if(action.status == State.Ready)
				{
					Evaluate(action);
					if(!task.loop &&
						(action.status == State.Executed) &&
						(task.actions.Length == index - 1))
					{
						continue;
					}
				}
				
				if(ended)
				{
					ended = false;
				}
			}

			if(ended)
			{
				taskList = null;
			}
		}
		return (taskList == null);
	}

	private bool Evaluate(Action action)
	{
		// Every condition must name a registered handler that returns true, and an unknown name
		// blocks the action; entries that are null or lack a "condition" key are ignored.
		foreach (var el in action.conditions)
		{
			if(el == null)
			{
				continue;
			}
			JsonData cond;
			if(!el.TryGetValue("condition", out cond))
			{
				continue;
			}
			ConditionProc cond_pred;
			if(conditionPred.TryGetValue(cond.ToString(), out cond_pred))
			{
				if(!cond_pred(el))
				{
					return false;
				}
			}
			else
			{
				return false;
			}
		}

		action.status = State.Running;

		// count starts at 1 as a guard: each registered command adds one and calls endCB when
		// done, and the final endCB below removes the guard. Example: with two commands, one
		// finishing at once, count goes 3, 2, then 1 after the guard, and the second finishing
		// later brings it to 0 and marks the action Executed.
		int count = 1;
		System.Action endCB =
			() =>
			{
				--count;
				if(count == 0)
				{
					action.status = State.Executed;
				}
			};

		foreach (var el in action.commands)
		{
			if(el == null)
			{
				continue;
			}
			JsonData cmd;
			if(!el.TryGetValue("command", out cmd))
			{
				continue;
			}
			CommandProc cmd_pred;
			if(commandPred.TryGetValue(cmd.ToString(), out cmd_pred))
			{
				++count;
				cmd_pred(el, endCB);
			}
		}

		endCB();
		return true;
	}
}
