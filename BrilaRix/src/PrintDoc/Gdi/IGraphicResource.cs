/*
 * A disposable graphics wrapper that exposes the object underneath it as NativeImpl.
 */
using System;

namespace BrilaRix.PrintDoc.Gdi
{
    public interface IGraphicResource : IDisposable
    {
        object NativeImpl { get; }
    }
}
