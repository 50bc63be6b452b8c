// Plain stand-in of the Java and Xamarin.Android runtime types (Java.Lang, Java.Util.Concurrent,
// Java.Util.Functions, Android.Runtime) for running the app off a device.
using System;

namespace Java.Lang
{
    public class Object : IDisposable
    {
        public bool IsDisposed { get; private set; }

        /// <summary>
        /// Here it only sets the flag, while Xamarin.Android's Dispose also releases the handle to
        /// the Java peer.
        /// </summary>
        public void Dispose()
        {
            if (IsDisposed)
            {
                return;
            }
            IsDisposed = true;
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing) { }
    }

    public interface ICharSequence { }

    public sealed class String : Object, ICharSequence
    {
        readonly string value;

        public String(string value)
        {
            this.value = value ?? string.Empty;
        }

        public override string ToString() => value;
    }

    public sealed class Integer : Object
    {
        readonly int value;

        Integer(int value)
        {
            this.value = value;
        }

        public static Integer ValueOf(int i) => new Integer(i);
        public int IntValue() => value;
    }

    public interface IRunnable
    {
        void Run();
    }

    public class Runnable : Object, IRunnable
    {
        readonly Action action;

        public Runnable(Action action)
        {
            this.action = action;
        }

        public void Run() => action();
    }
}

namespace Java.Util.Concurrent
{
    public interface IExecutor
    {
        void Execute(Java.Lang.IRunnable command);
    }
}

namespace Java.Util.Functions
{
    public interface IConsumer
    {
        void Accept(Java.Lang.Object t);
    }
}

namespace Android.Runtime
{
    public enum JniHandleOwnership { DoNotTransfer = 0, TransferLocalRef = 1, TransferGlobalRef = 2 }

    public static class ResourceIdManager
    {
        /// <summary>
        /// Empty here, while Xamarin.Android updates the app's resource ids in it.
        /// </summary>
        public static void UpdateIdValues() { }
    }
}
