// Stand-in for GameFramework's GameFrameworkEventArgs: event arguments that live in the reference pool.
using System;

namespace GameFramework
{
    public abstract class GameFrameworkEventArgs : EventArgs, IReference
    {
        public abstract void Clear();
    }
}
