using System.Runtime.InteropServices;
using AppServerBridge;
using Xunit;

namespace AppServerBridge.Tests
{
    public class AppServerClientTests
    {
        [Fact]
        public void CallBeforeSetAppserverFailsWithNullReference()
        {
            var client = new AppServerClient();
            var ex = Assert.Throws<COMException>(() => client.BuscarFechaServidor());
            Assert.Contains("System.NullReferenceException", ex.Message);
        }
    }
}
