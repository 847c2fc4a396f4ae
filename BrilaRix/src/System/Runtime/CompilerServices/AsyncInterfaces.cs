/*
 * Declares, in the framework's own namespace, the interfaces that C# async code is built on. These
 * are a state machine stepped by MoveNext and awaiter hooks that register a continuation to run on
 * completion.
 */
using System.Security;

namespace System.Runtime.CompilerServices
{
    internal interface IAsyncStateMachine
    {
        void MoveNext();
        void SetStateMachine(IAsyncStateMachine stateMachine);
    }

    internal interface ICriticalNotifyCompletion : INotifyCompletion
    {
        [SecurityCritical]
        void UnsafeOnCompleted(Action continuation);
    }

    internal interface INotifyCompletion
    {
        void OnCompleted(Action continuation);
    }
}
