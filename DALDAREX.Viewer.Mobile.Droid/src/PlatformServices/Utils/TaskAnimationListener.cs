using System.Threading.Tasks;
using Android.Animation;

namespace DALDAREX.Viewer.Mobile.Droid.PlatformServices.Utils
{
    /// <summary>
    /// Completes its task when the animation ends, or cancels it when the animation is cancelled.
    /// </summary>
    public class TaskAnimationListener : Java.Lang.Object, Animator.IAnimatorListener
    {
        private readonly TaskCompletionSource<bool> completionSource = new TaskCompletionSource<bool>();

        public Task Task => completionSource.Task;

        public void OnAnimationStart(Animator animation)
        {
        }

        public void OnAnimationEnd(Animator animation)
        {
            completionSource.TrySetResult(true);
        }

        public void OnAnimationCancel(Animator animation)
        {
            // Android calls OnAnimationEnd after a cancel too; the task stays cancelled.
            completionSource.TrySetCanceled();
        }

        public void OnAnimationRepeat(Animator animation)
        {
        }
    }
}
