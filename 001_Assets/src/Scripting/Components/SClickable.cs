using App;
using TeldeVik.Scripting.Scene;
using System;
using System.Linq;
using UnityEngine;

namespace TeldeVik.Scripting.Components
{
    /// <summary>
    /// Provides the ability to manipulate clicks on components
    /// </summary>
    public partial class SClickable
    {
        /// <summary>
        /// Underlying clickable object from unity
        /// </summary>
        ClickableBaseInternal clickable;
        /// <summary>
        /// The underlying script owner of this clickable
        /// </summary>
        SScript script;
        internal SClickable(ClickableBaseInternal target, SScript owner)
        {
            clickable = target;
            script = owner;
        }
        /// <summary>
        /// Gets/sets the tooltip hint for the clickable
        /// </summary>
        public string Tooltip
        {
            get
            {
                return clickable.Tooltip;
            }
            set
            {
                clickable.Tooltip = value;
            }
        }
        /// <summary>
        /// Adds an extra action to the clickable's hint
        /// </summary>
        /// <param name="name">The display name of the action</param>
        /// <param name="tooltip">Tooltip of the action</param>
        /// <param name="e">Action to run when clicked</param>
        public void AddExtraAction(string name, string tooltip, Action e)
        {
            bool success = clickable.AddAction(e, name, tooltip, null);
        }
        /// <summary>
        /// Adds an extra action to the clickable's hint
        /// </summary>
        /// <param name="name">The display name of the action</param>
        /// <param name="tooltip">Tooltip of the action</param>
        /// <param name="e">Action to run when clicked</param>
        public void AddExtraAction(string name, string tooltip, MoonSharp.Interpreter.Closure e)
        {
            ExtraActionHandler handler = new ExtraActionHandler();
            handler.Handler = e;
            if (clickable != null)
            {
                ActionBinding binding = new ActionBinding();
                binding.Runtime = script.runtime;
                binding.Callback = new Action(handler.Run);
                bool success = clickable.AddAction(new Action(binding.Invoke), name, tooltip, null);
            }
        }
        /// <summary>
        /// Clears any added actions to this clickable and resets it back to default state.
        /// </summary>
        public void ClearActions()
        {
            clickable.ClearActionList();
        }
        /// <summary>
        /// Ran when the clickable is clicked
        /// </summary>
        /// <param name="e">Action to define on click</param>
        public void OnClick(Action e)
        {
            if (clickable != null)
            {
                ActionBinding binding = new ActionBinding();
                binding.Runtime = script.runtime;
                binding.Callback = e;
                clickable.OnClick = new Action(binding.Invoke);
            }
        }
        /// <summary>
        /// Ran when the clickable is clicked
        /// </summary>
        /// <param name="e">Action to define on click</param>
        public void OnClick(MoonSharp.Interpreter.Closure e)
        {
            ClickHandler handler = new ClickHandler();
            handler.Handler = e;
            if (clickable != null)
            {
                ActionBinding binding = new ActionBinding();
                binding.Runtime = script.runtime;
                binding.Callback = new Action(handler.Run);
                clickable.OnClick = new Action(binding.Invoke);
            }
        }

        private sealed partial class ExtraActionHandler
        {
            public MoonSharp.Interpreter.Closure Handler;
        }

        private sealed partial class ClickHandler
        {
            public MoonSharp.Interpreter.Closure Handler;
        }
    }
}
