/*
 * Base command: Run calls Excute only when the subclass's CanExcute check returns true.
 */
using System;

namespace RenleTra
{
    public abstract class EGCmd
    {
        protected EGCmd() { }
        protected abstract Boolean CanExcute();

        protected abstract void Excute();

        public void Run()
        {
            if (this.CanExcute())
            {
                this.Excute();
            }
        }
    }
}
