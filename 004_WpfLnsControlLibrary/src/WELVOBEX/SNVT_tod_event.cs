using System;

namespace WELVOBEX
{
    /// <summary>
    /// A scheduled occupancy event (SNVT_tod_event) in its text form: current state, next state
    /// and minutes to the next state, separated by spaces.
    /// </summary>
    public class SNVT_tod_event
    {
        private readonly string[] fields;

        public SNVT_tod_event(string todEvent)
        {
            fields = todEvent.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        }

        public string CurrentState
        {
            get { return fields[0]; }
            set { fields[0] = value; }
        }

        public override string ToString()
        {
            return String.Join(" ", fields);
        }
    }
}
