/*
 * Lets an Animator be awaited: StartAsync adds a TaskAnimationListener, starts the animator and
 * returns that listener's Task, with the listener in place before Start.
 */
using Android.Animation;
using System.Threading.Tasks;

namespace DALDAREX.Viewer.Mobile.Droid.PlatformServices.Utils
{
    public static class AnimatorExtensions
    {
        public static Task StartAsync(this Animator animator)
        {
            var animationListener = new TaskAnimationListener();

            animator.AddListener(animationListener);
            animator.Start();

            return animationListener.Task;
        }
    }
}
