/*
 * Extension methods that turn an Action or Func into a UnityThreading Task, either dispatched at
 * once through a TaskDistributor or created without running. Channel is a non-generic form of
 * Channel<object>.
 */
using System;

namespace UnityThreading
{
  public static class ActionExtension
  {
    public static Task RunAsync(this Action that)
    {
      // With no target given, work goes to UnityThreadHelper.TaskDistributor.
      return that.RunAsync(UnityThreadHelper.TaskDistributor);
    }

    public static Task RunAsync(this Action that, TaskDistributor target)
    {
      return target.Dispatch(that);
    }

    public static Task AsTask(this Action that)
    {
      return Task.Create(that);
    }

    public static Task<T> RunAsync<T>(this Func<T> that)
    {
      return that.RunAsync<T>(UnityThreadHelper.TaskDistributor);
    }

    public static Task<T> RunAsync<T>(this Func<T> that, TaskDistributor target)
    {
      return target.Dispatch<T>(that);
    }

    public static Task<T> AsTask<T>(this Func<T> that)
    {
      return new Task<T>(that);
    }
  }
  public class Channel : Channel<object>
  {
  }
}
