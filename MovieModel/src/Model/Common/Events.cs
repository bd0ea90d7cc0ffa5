/*
 * Declares the event argument types that carry an added, removed or updated item to handlers. Each
 * exposes its item in a readonly field set once by the constructor.
 */
using System;

namespace MovieModel.Model.Common
{
    public class ItemAddedEventArgs<T> : EventArgs
    {
        public readonly T AddedItem;

        public ItemAddedEventArgs(T addedItem)
        {
            AddedItem = addedItem;
        }
    }

    /// <summary>
    /// Carries the removed item.
    /// </summary>
    public class ItemRemovedEventArgs<T> : EventArgs
    {
        public readonly T RemovedItem;

        public ItemRemovedEventArgs(T removedItem)
        {
            RemovedItem = removedItem;
        }
    }

    public class ItemUpdatedEventArgs<T> : EventArgs
    {
        public readonly T UpdatedItem;

        public ItemUpdatedEventArgs(T updatedItem)
        {
            UpdatedItem = updatedItem;
        }
    }
}
