// Stand-in for the Rewired input library, written for this project from the game's calls.
// It is not Rewired: it keeps the few members the game uses and does their work in memory.
using System;

namespace Rewired
{
    /// <summary>
    /// Listens, once started, for the next button pressed on the context map's controller and
    /// binds it to the context's action in that map, in place of actionElementMapToReplace.
    /// Polled at the start of every frame; times out after options.timeout seconds of unscaled time.
    /// </summary>
    public sealed class InputMapper
    {
        public sealed class Options
        {
            public float timeout { get; set; } = 5f;
            public bool checkForConflicts { get; set; } = true;
        }

        public sealed class Context
        {
            public string actionName { get; set; }
            public ControllerMap controllerMap { get; set; }
            public ActionElementMap actionElementMapToReplace { get; set; }
        }

        public sealed class InputMappedEventData
        {
            public ActionElementMap actionElementMap { get; internal set; }
        }

        public sealed class TimedOutEventData { }

        internal bool listening;
        Context context;
        float startTime;

        public Options options { get; } = new Options();

        public event Action<InputMappedEventData> InputMappedEvent;
        public event Action<TimedOutEventData> TimedOutEvent;

        /// <summary>Seconds left before the time-out while listening; 0 when not listening.</summary>
        public float timeRemaining
        {
            get
            {
                if (!listening || options.timeout <= 0) return 0f;
                return Math.Max(0f, options.timeout - (InputCore.Now - startTime));
            }
        }

        public bool Start(Context mappingContext)
        {
            if (mappingContext == null || mappingContext.controllerMap == null) return false;
            context = mappingContext;
            startTime = InputCore.Now;
            listening = true;
            if (!InputCore.mappers.Contains(this)) InputCore.mappers.Add(this);
            return true;
        }

        public void Stop()
        {
            listening = false;
            InputCore.mappers.Remove(this);
        }

        internal void Poll()
        {
            if (!listening) return;
            ControllerMap map = context.controllerMap;
            Controller c = InputCore.Find(map.controllerType, map.controllerId);
            string element = c?.FirstButtonDown();
            if (element != null)
            {
                ActionElementMap bound = new ActionElementMap(map.controllerType, context.actionName, element, ControllerElementType.Button, Pole.Positive);
                int i = map.elements.IndexOf(context.actionElementMapToReplace);
                if (i >= 0) map.elements[i] = bound; else map.elements.Add(bound);
                Stop();
                InputCore.Raise(() => InputMappedEvent?.Invoke(new InputMappedEventData { actionElementMap = bound }));
            }
            else if (options.timeout > 0 && timeRemaining <= 0)
            {
                Stop();
                InputCore.Raise(() => TimedOutEvent?.Invoke(new TimedOutEventData()));
            }
        }
    }
}
