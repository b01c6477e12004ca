// Plays the device component's part, and no more: it raises both events through _DSBXPCEvents
// on a sink, which hands each call on to the matching delegate.
using System;
using NordeRix;

namespace NordeRixExample
{
    class EventSink : _DSBXPCEvents
    {
        public _DSBXPCEvents_OnReceiveEventEventHandler OnReceiveEventHandler;
        public _DSBXPCEvents_OnReceiveEventXMLEventHandler OnReceiveEventXMLHandler;

        public void OnReceiveEvent(int M_No, int evType, int evData)
        {
            OnReceiveEventHandler?.Invoke(M_No, evType, evData);
        }

        public void OnReceiveEventXML(string lpszEventXML)
        {
            OnReceiveEventXMLHandler?.Invoke(lpszEventXML);
        }
    }

    static class Program
    {
        static void Main()
        {
            var sink = new EventSink();
            sink.OnReceiveEventHandler += (M_No, evType, evData) =>
                Console.WriteLine("OnReceiveEvent: M_No=" + M_No + " evType=" + evType + " evData=" + evData);
            sink.OnReceiveEventXMLHandler += lpszEventXML => Console.WriteLine("OnReceiveEventXML: " + lpszEventXML);

            _DSBXPCEvents events = sink;
            events.OnReceiveEvent(1, 7, 42);
            events.OnReceiveEventXML("<Event><M_No>1</M_No><Type>7</Type></Event>");
        }
    }
}
