/*
 * Turns a component's action string into a runnable Action, with subclasses supplying the concrete
 * dialog and mini-media actions.
 */
using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;

namespace Utilities
{
    public abstract class ComponentAction
    {
        Component cmp;

        protected ComponentAction(Component cmp)
        {
            this.cmp = cmp;
        }

        /// <summary>
        /// Returns null for any action other than "dialog" or "miniMediaVideo", including a null
        /// action, so callers must check before invoking.
        /// </summary>
        public Action getActionFromComponent()
        {
            switch (cmp.action)
            {
                case "dialog":
                    return getDialogAction(cmp);
                case "miniMediaVideo":
                    return getMiniMediaAction(cmp);
                default:
                    return null;
            }
        }

        protected abstract Action getMiniMediaAction(Component cmp);

        protected abstract Action getDialogAction(Component cmp);
    }
}
