/*
 * Turns one event raise into a Task. Subscribe Event or Event2, and the first raise completes Task
 * with the args, or with default(T) when Event2 receives args of another type. A second raise
 * makes SetResult throw.
 */
using System;
using System.Threading.Tasks;

namespace LumosLIB.Tools
{

  public class EventBasedAwaitable<T> where T: EventArgs
  {
    private TaskCompletionSource<T> _tcs = new TaskCompletionSource<T>();

    public Task Task => _tcs.Task;
    public EventHandler<T> Event => new EventHandler<T>(HandleEvent);
    public EventHandler Event2 => new EventHandler(HandleEvent2);


    private void HandleEvent2(object sender, EventArgs args)
    {
      if (args is T)
        HandleEvent(sender, (T)args);
      else
        _tcs.SetResult(default(T));
    }

    private void HandleEvent(object sender, T args)
    {
      _tcs.SetResult(args);
    }
  }
}
