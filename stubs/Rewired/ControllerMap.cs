// Stand-in for the Rewired input library, written for this project from the game's calls.
// It is not Rewired: it keeps the few members the game uses and does their work in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace Rewired
{
    /// <summary>The bindings of one controller to actions, for one category ("Default", "Menu") and layout.</summary>
    public sealed class ControllerMap
    {
        internal readonly List<ActionElementMap> elements;

        public ControllerType controllerType { get; }
        public int controllerId { get; }
        public string categoryName { get; }
        public string layoutName { get; }
        public bool enabled { get; set; }

        internal ControllerMap(ControllerType controllerType, int controllerId, MapData data)
        {
            this.controllerType = controllerType;
            this.controllerId = controllerId;
            categoryName = data.category ?? "Default";
            layoutName = data.layout ?? "Default";
            elements = new List<ActionElementMap>();
            foreach (BindingData b in data.bindings)
            {
                string element = Controller.Canonical(controllerType, b.element, out bool axis);
                if (element == null) continue;
                Pole pole = b.pole != null && b.pole.Equals("Negative", StringComparison.OrdinalIgnoreCase) ? Pole.Negative : Pole.Positive;
                elements.Add(new ActionElementMap(controllerType, b.action, element, axis ? ControllerElementType.Axis : ControllerElementType.Button, pole));
            }
        }

        internal bool Is(ControllerType type, int id) => controllerType == type && controllerId == id;

        /// <summary>The first button (not axis) bound to the action, or null.</summary>
        public ActionElementMap GetFirstButtonMapWithAction(string actionName)
        {
            return elements.FirstOrDefault(m => m.elementType == ControllerElementType.Button && m.actionName == actionName);
        }

        /// <summary>The map as one line of JSON, read back by MapHelper.AddMapFromJson.</summary>
        public string ToJsonString()
        {
            MapData data = new MapData { controllerType = controllerType.ToString(), category = categoryName, layout = layoutName, enabled = enabled };
            foreach (ActionElementMap m in elements)
            {
                data.bindings.Add(new BindingData
                {
                    action = m.actionName,
                    element = m.elementIdentifierName,
                    pole = m.axisContribution == Pole.Negative ? "Negative" : null,
                });
            }
            return JsonSerializer.Serialize(data, InputCore.Json);
        }
    }

    /// <summary>One element of a controller bound to one action.</summary>
    public sealed class ActionElementMap
    {
        internal readonly string actionName;
        readonly bool keyboard;

        public string elementIdentifierName { get; }
        public ControllerElementType elementType { get; }
        public Pole axisContribution { get; }

        /// <summary>The key, for a keyboard binding; None otherwise.</summary>
        public KeyboardKeyCode keyboardKeyCode
        {
            get { return keyboard && Enum.TryParse(elementIdentifierName, out KeyboardKeyCode k) ? k : KeyboardKeyCode.None; }
        }

        internal ActionElementMap(ControllerType type, string actionName, string element, ControllerElementType elementType, Pole pole)
        {
            keyboard = type == ControllerType.Keyboard;
            this.actionName = actionName;
            elementIdentifierName = element;
            this.elementType = elementType;
            axisContribution = pole;
        }

        /// <summary>What this binding gives the action on a controller, this frame or the last.</summary>
        internal float Value(Controller c, bool now)
        {
            float v = c.Value(elementIdentifierName, now);
            if (elementType == ControllerElementType.Axis) return v;
            if (v <= 0.5f) return 0f;
            return axisContribution == Pole.Negative ? -1f : 1f;
        }
    }

    /// <summary>An action the game names; only kept in serialized fields.</summary>
    [Serializable]
    public sealed class InputAction
    {
    }
}
