/*
 * Runs a supplied method on a new STA thread that carries the caller's cultures, and tracks
 * progress values for a dialog that closes through CloseHandle. The method receives this instance,
 * so it reports progress and closes the dialog itself. Close counts down CloseCounter and fires
 * only once it reaches zero, while ForceClose fires at once. The POCO change hook forces a close
 * when OverallProgress reaches 100.
 */
using System;
using System.Threading;

using DevExpress.Mvvm.DataAnnotations;

namespace BrilaRix.ViewModel
{
  [POCOViewModel]
  public class ProgressDialogViewModel
  {
    public delegate void ProgressMethod(ProgressDialogViewModel progress);

    protected ThreadStart Action;

    /// <summary>
    /// Defaults to 1, so a single Close call closes the dialog.
    /// </summary>
    public int CloseCounter { get; set; }

    public virtual int OverallProgress { get; set; }

    public virtual int JobProgress { get; set; }

    public virtual string JobDescription { get; set; }

    public bool AutoClose { get; set; }

    /// <summary>
    /// While CloseHandle is null, Close returns before decrementing, so the counter is kept, and
    /// ForceClose does nothing.
    /// </summary>
    public Action CloseHandle;

    protected ProgressDialogViewModel()
    {
      AutoClose = true;
      CloseCounter = 1;
    }

    public ProgressDialogViewModel(ProgressMethod action)
      : this()
    {
      Action = () =>
      {
        action(this);
      };
    }

    public void RunAction()
    {
      // The cultures are copied because a new thread would otherwise start with the default
      // culture. RunAction returns immediately and does not wait for the thread.
      var thread = new Thread(Action)
      {
        CurrentCulture = Thread.CurrentThread.CurrentCulture,
        CurrentUICulture = Thread.CurrentThread.CurrentUICulture
      };
      // STA lets the action create WPF objects, which require it.
      thread.SetApartmentState(ApartmentState.STA);

      thread.Start();
    }

    public void Close()
    {
      // For example, with CloseCounter 3 the dialog closes on the third call.
      if (CloseHandle != null && --CloseCounter <= 0)
      {
        CloseHandle();
      }
    }

    public void ForceClose()
    {
      CloseHandle?.Invoke();
    }

    protected void OnOverallProgressChanged([System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "UnusedParameter.Local")] int oldValue)
    {
      // The POCO proxy calls this after OverallProgress changes. At 100 or more it closes the
      // dialog regardless of CloseCounter.
      if (OverallProgress >= 100)
      {
        ForceClose();
      }
    }
  }
}
