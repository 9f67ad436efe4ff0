/*
 * Runs queued callbacks from a single persistent MonoBehaviour's Update. Setup must be called
 * first, because QueueWorkItem silently drops tasks while no instance exists. Each queue has its
 * own lock, so other threads can enqueue while Update drains it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TaskManager : MonoBehaviour {
	private static TaskManager Instance;
	private readonly Queue<Action> _relaxedTasks = new Queue<Action>();
	private readonly Queue<Action> _tasks = new Queue<Action>();

	public static void Setup() {
		if (Instance == null) {
			var taskManager = new GameObject("INTERNAL__Task Manager");
			DontDestroyOnLoad(taskManager);
			Instance = taskManager.AddComponent<TaskManager>();
		}
	}

	public static void QueueWorkItem(Action task, bool relaxed = true) {
		if (Instance != null) {
			if (relaxed) {
				lock (Instance._relaxedTasks)
					Instance._relaxedTasks.Enqueue(task);
			} else {
				lock (Instance._tasks)
					Instance._tasks.Enqueue(task);
			}
		}
	}

	public void Update() {
		var i = 0;

		bool taskCount;
		lock (_tasks)
			taskCount = _tasks.Count > 0;

		// Strict tasks always drain fully, including ones added during this loop. Invoke runs
		// outside the lock, so a task can enqueue more work.
		while (taskCount) {
			Action task;
			lock (_tasks)
				task = _tasks.Dequeue();

			task.Invoke();
			i++;

			lock (_tasks)
				taskCount = _tasks.Count > 0;
		}

		lock (_relaxedTasks)
			taskCount = _relaxedTasks.Count > 0;

		// Relaxed tasks run only while fewer than five tasks have run this frame. For example,
		// after three strict tasks at most two relaxed ones run.
		while (taskCount && i < 5) {
			Action task;
			lock (_relaxedTasks)
				task = _relaxedTasks.Dequeue();

			task.Invoke();
			i++;

			lock (_relaxedTasks)
				taskCount = _relaxedTasks.Count > 0;
		}
	}
}
