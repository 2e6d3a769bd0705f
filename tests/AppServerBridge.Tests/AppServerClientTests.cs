using System;
using System.Runtime.InteropServices;
using System.Text;
using AppServerBridge;
using Xunit;

namespace AppServerBridge.Tests
{
    /// <summary>
    /// The fixture gives all tests in this class one shared server process.
    /// </summary>
    public class AppServerClientTests : IClassFixture<ServerProcess>
    {
        private readonly ServerProcess server;

        public AppServerClientTests(ServerProcess server)
        {
            this.server = server;
        }

        [Fact]
        public void CallBeforeSetAppserverFailsWithNullReference()
        {
            var client = new AppServerClient();
            // Failures reach the caller as a COMException whose message names the .NET exception
            // type, so the test checks the message text.
            var ex = Assert.Throws<COMException>(() => client.BuscarFechaServidor());
            Assert.Contains("System.NullReferenceException", ex.Message);
        }

        [Fact]
        public void LoginIsAcceptedOrRefusedWithTheReason()
        {
            var client = new AppServerClient();
            client.Set_Appserver("localhost", server.Port);
            object dataOut;
            string error;

            // The server needs both user and password to be non-empty; a refusal is a return code
            // of 1 plus the reason, not an exception.
            Assert.Equal(1, client.ProgramLogin(new object[] { "ana", "" }, out dataOut, out error));
            Assert.Equal("User and password are required", error);

            Assert.Equal(0, client.ProgramLogin(new object[] { "ana", "clave" }, out dataOut, out error));
            Assert.Equal("ana", ((object[])dataOut)[0]);
            client.Dispose();
        }

        [Fact]
        public void ProviderDataMakesTheRoundTrip()
        {
            var client = server.Login("ana");
            var packet = Encoding.UTF8.GetBytes("datos de clientes");
            object ownerData = null;
            int errorCount;
            // The server returns null here, which the caller receives as DBNull.Value.
            Assert.Equal(DBNull.Value, client.AS_ApplyUpdates("clientes", packet, -1, out errorCount, ref ownerData));
            Assert.Equal(0, errorCount);

            int recsOut;
            object parameters = DBNull.Value;
            Assert.Equal(packet, client.AS_GetRecords("clientes", -1, out recsOut, 0, null, ref parameters, ref ownerData));
            // Parameters sent as DBNull.Value come back as an empty string.
            Assert.Equal("", parameters);

            var ex = Assert.Throws<COMException>(() => client.AS_GetRecords("nadie", -1, out recsOut, 0, "", ref parameters, ref ownerData));
            // The server's fault text becomes the whole COMException message.
            Assert.Equal("Provider nadie has no data", ex.Message);
            client.Dispose();
        }

        [Fact]
        public void OtherProviderCallsReachTheServer()
        {
            var client = server.Login("ana");
            object parameters = "id=7";
            object ownerData = null;
            client.AS_Execute("pedidos", "UPDATE pedidos SET estado = 1", ref parameters, ref ownerData);
            Assert.Equal("id=7", client.AS_GetParams("pedidos", ref ownerData));
            Assert.Equal("fila 3", client.AS_RowRequest("pedidos", "fila 3", 1, ref ownerData));
            Assert.Equal("", client.AS_DataRequest("pedidos", DBNull.Value));

            client.AS_ApplyUpdates("pedidos", new byte[] { 1 }, -1, out _, ref ownerData);
            // The provider store lives for the whole server process, so other tests' providers may
            // also be listed; hence Contains rather than Equal.
            Assert.Contains("pedidos", ((string)client.AS_GetProviderNames()).Split(','));
            client.Dispose();
        }

        [Fact]
        public void ApplicationCallsReachTheServer()
        {
            var client = server.Login("ana");
            object dataOut;
            string error;

            // DBNull.Value reaches the server as a one-element array holding an empty string, so
            // its length is 1.
            Assert.Equal(1, client.Generic(DBNull.Value, out dataOut));
            Assert.Equal(new object[] { "" }, dataOut);
            Assert.Equal(2, client.Generic(new object[] { "a", 5 }, out dataOut));
            Assert.Equal(new object[] { "a", 5 }, dataOut);

            Assert.InRange(client.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            client.ActualizarSalidas("NOM01");
            Assert.Throws<COMException>(() => client.ActualizarSalidas(""));

            client.BuscarPathProgramaArreglo(new object[] { "NOM01", "CON02" }, "", "A", "ana", out dataOut);
            Assert.Equal(new object[] { "programs/NOM01.exe", "programs/CON02.exe" }, dataOut);
            Assert.Equal(3, client.GenerarRMT(new object[] { "x", "y", "z" }));
            client.AsignaEmpresa(new object[] { "EMP1" });

            Assert.Equal(0, client.EjecutarSQL(new object[] { "SELECT 1", 4 }, out dataOut, out error));
            // The reply holds the statement and the number of items after it: { "SELECT 1", 4 }
            // gives 1.
            Assert.Equal(new object[] { "SELECT 1", 1 }, dataOut);
            Assert.Equal(1, client.EjecutarSQL(new object[] { "" }, out dataOut, out error));
            Assert.Equal("The SQL statement is empty", error);
            client.Dispose();
        }

        [Fact]
        public void DisposeClosesTheChannel()
        {
            var client = server.Login("ana");
            client.Dispose();
            // A disposed client does not reconnect; its calls fail with ObjectDisposedException.
            var ex = Assert.Throws<COMException>(() => client.BuscarFechaServidor());
            Assert.Contains("System.ObjectDisposedException", ex.Message);
        }
    }

    public class LostSessionTests
    {
        [Fact]
        public void AClientReconnectsAndLogsInAgainAfterTheServerRestarts()
        {
            // This test uses its own server rather than the shared fixture because it kills and
            // restarts the server.
            using (var server = new ServerProcess())
            {
                var reader = server.Login("ana");
                var writer = server.Login("luis");
                server.Kill();
                // The restarted server uses the same port, but its sessions and stored data are
                // gone.
                server.Start();

                object ownerData = null;
                // The data is written again through a new session because the restart cleared the
                // store.
                server.Login("eva").AS_ApplyUpdates("clientes", new byte[] { 9 }, -1, out _, ref ownerData);
                object parameters = DBNull.Value;
                // This read succeeds only if the client made before the restart reconnects and
                // logs in again, because the server refuses calls that are not logged in.
                Assert.Equal(new byte[] { 9 }, reader.AS_GetRecords("clientes", -1, out _, 0, "", ref parameters, ref ownerData));
                object dataOut;
                string error;
                Assert.Equal(0, writer.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));

                server.Kill();
                // With no server running, login reports code 1, a dataOut of 0 and an error text
                // instead of throwing.
                Assert.Equal(1, reader.ProgramLogin(new object[] { "ana", "clave" }, out dataOut, out error));
                Assert.Equal(0, dataOut);
                Assert.NotEmpty(error);
            }
        }
    }
}
