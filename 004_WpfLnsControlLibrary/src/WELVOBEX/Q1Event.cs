/*
 * Plain data holder for an event's text and an alarm-user flag.
 */
namespace WELVOBEX
{
    public class Q1Event
    {
        public string EventText { get; set; }
        public bool AlarmUser { get; set; }


        public Q1Event()
        { }
    }
}
