/*
 * Checks by reflection that _DSBXPCEvents is an imported IDispatch interface whose OnReceiveEvent
 * has DispId 1 and OnReceiveEventXML has DispId 2, with the XML event's first parameter marshalled
 * as a BSTR.
 */
using System.Runtime.InteropServices;
using NordeRix;
using Xunit;

namespace Tests
{
    public class NordeRixTests
    {
        [Fact]
        public void ComponentRaisesEachEventByItsDispIdOnAnIDispatchInterface()
        {
            var type = typeof(_DSBXPCEvents);
            Assert.True(type.IsInterface && type.IsImport);
            Assert.Equal(ComInterfaceType.InterfaceIsIDispatch, ((InterfaceTypeAttribute)type.GetCustomAttributes(typeof(InterfaceTypeAttribute), false)[0]).Value);
            // Over IDispatch a COM source raises events by DispId, not by name, so renumbering a
            // method would leave its event unhandled.
            Assert.Equal(1, ((DispIdAttribute)type.GetMethod("OnReceiveEvent").GetCustomAttributes(typeof(DispIdAttribute), false)[0]).Value);
            var xml = type.GetMethod("OnReceiveEventXML");
            Assert.Equal(2, ((DispIdAttribute)xml.GetCustomAttributes(typeof(DispIdAttribute), false)[0]).Value);
            Assert.Equal(UnmanagedType.BStr, ((MarshalAsAttribute)xml.GetParameters()[0].GetCustomAttributes(typeof(MarshalAsAttribute), false)[0]).Value);
        }
    }
}
