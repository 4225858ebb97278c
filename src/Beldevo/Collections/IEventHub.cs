/*
 * Declares an event hub that registers, raises and looks up EventHandler delegates separately for
 * each EventArgs type T, which is given as the generic argument.
 */
using System;

namespace Beldevo.Collections
{
    public interface IEventHub
    {
        // <T> 用于区分增援事件
        void Connect<T>(EventHandler<T> handler) where T : EventArgs;
        void Disconnect<T>(EventHandler<T> handler) where T : EventArgs;
        void Remove<T>() where T : EventArgs;

        void Fire<T>(object src, T args) where T : EventArgs;
        void Blast<T>(object src, T args) where T : EventArgs;

        EventHandler<T> Find<T>()  where T : EventArgs;
    }
}
