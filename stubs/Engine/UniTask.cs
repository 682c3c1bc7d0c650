// Stand-in for UniTask (Cysharp.Threading.Tasks), which NuGet does not serve: UniTask and UniTask<T> with
// their async method builders over System.Threading.Tasks, Delay and NextFrame on the engine loop's time,
// and awaiting an AsyncOperation (a scene load or a web request).
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using UnityEngine;

namespace Cysharp.Threading.Tasks
{
    /// <summary>
    /// A default UniTask awaits as already complete, as UniTask's does, but the awaiter is the
    /// plain TaskAwaiter rather than UniTask's own awaiter type.
    /// </summary>
    [AsyncMethodBuilder(typeof(UniTaskMethodBuilder))]
    public readonly struct UniTask
    {
        private readonly Task task;

        internal UniTask(Task task)
        {
            this.task = task;
        }

        public TaskAwaiter GetAwaiter() => (task ?? Task.CompletedTask).GetAwaiter();

        public static UniTask Delay(int millisecondsDelay) => new UniTask(EngineLoop.Delay(millisecondsDelay));
        /// <summary>
        /// The cast drops fractions of a millisecond, so 1.9 ms waits as 1 ms, where UniTask keeps
        /// the TimeSpan itself.
        /// </summary>
        public static UniTask Delay(TimeSpan delayTimeSpan) => Delay((int)delayTimeSpan.TotalMilliseconds);
        public static UniTask NextFrame() => new UniTask(EngineLoop.NextFrame());
    }

    [AsyncMethodBuilder(typeof(UniTaskMethodBuilder<>))]
    public readonly struct UniTask<T>
    {
        private readonly Task<T> task;

        internal UniTask(Task<T> task)
        {
            this.task = task;
        }

        /// <summary>
        /// A default UniTask&lt;T&gt; holds no task, so awaiting it throws NullReferenceException
        /// here, whereas UniTask's default completes at once with default(T).
        /// </summary>
        public TaskAwaiter<T> GetAwaiter() => task.GetAwaiter();
    }

    public struct UniTaskMethodBuilder
    {
        private AsyncTaskMethodBuilder builder;

        public static UniTaskMethodBuilder Create() => new UniTaskMethodBuilder { builder = AsyncTaskMethodBuilder.Create() };
        public UniTask Task => new UniTask(builder.Task);
        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine => builder.Start(ref stateMachine);
        public void SetStateMachine(IAsyncStateMachine stateMachine) => builder.SetStateMachine(stateMachine);
        public void SetResult() => builder.SetResult();
        public void SetException(Exception exception) => builder.SetException(exception);

        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine => builder.AwaitOnCompleted(ref awaiter, ref stateMachine);

        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine => builder.AwaitUnsafeOnCompleted(ref awaiter, ref stateMachine);
    }

    public struct UniTaskMethodBuilder<T>
    {
        private AsyncTaskMethodBuilder<T> builder;

        public static UniTaskMethodBuilder<T> Create() => new UniTaskMethodBuilder<T> { builder = AsyncTaskMethodBuilder<T>.Create() };
        public UniTask<T> Task => new UniTask<T>(builder.Task);
        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine => builder.Start(ref stateMachine);
        public void SetStateMachine(IAsyncStateMachine stateMachine) => builder.SetStateMachine(stateMachine);
        public void SetResult(T result) => builder.SetResult(result);
        public void SetException(Exception exception) => builder.SetException(exception);

        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine => builder.AwaitOnCompleted(ref awaiter, ref stateMachine);

        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine => builder.AwaitUnsafeOnCompleted(ref awaiter, ref stateMachine);
    }

    public static class UnityAsyncExtensions
    {
        public static TaskAwaiter GetAwaiter(this AsyncOperation asyncOperation) => asyncOperation.task.GetAwaiter();
    }
}
