// Stand-in for Firebase's main-thread task helpers (Firebase.Extensions): the continuation runs
// inline, on the calling (main) thread, once the task is complete — the stand-ins' tasks always are.
using System;
using System.Threading.Tasks;

namespace Firebase.Extensions
{
	public static class TaskExtension
	{
		public static Task ContinueWithOnMainThread(this Task task, Action<Task> continuation)
		{
			return RunInline(task, () => continuation(task));
		}

		public static Task ContinueWithOnMainThread<T>(this Task<T> task, Action<Task<T>> continuation)
		{
			return RunInline(task, () => continuation(task));
		}

		static Task RunInline(Task task, Action action)
		{
			if (!task.IsCompleted)
				((IAsyncResult)task).AsyncWaitHandle.WaitOne();
			try
			{
				action();
				return Task.CompletedTask;
			}
			catch (Exception e)
			{
				// As with Firebase, the continuation's failure stays in the task it returns; it is logged too.
				UnityEngine.Debug.LogError(e.ToString());
				return Task.FromException(e);
			}
		}
	}
}
