using System;
using System.Collections.Generic;

namespace KewlStuff.Events
{
    /// <summary>
    /// Handlers added here run on the next Handle only, then are dropped.
    /// </summary>
    public class OneShotHandlerQueue<TArgs>
    {
        private readonly List<EventHandler<TArgs>> handlers = new List<EventHandler<TArgs>>();

        public void Add(EventHandler<TArgs> handler)
        {
            handlers.Add(handler);
        }

        public void Handle(object sender, TArgs e)
        {
            var toRun = handlers.ToArray();
            handlers.Clear();
            foreach (var handler in toRun)
                handler(sender, e);
        }
    }
}
