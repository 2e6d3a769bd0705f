// Plays the caller's part: a MIDAS client program would create AppServerClient through COM by its
// ProgId. Usage: mono Example.exe HOST PORT USER PASSWORD
using System;
using System.Text;
using AppServerBridge;

namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var client = new AppServerClient();
            // Must come before any other call; the tests show that without it every call fails
            // with a COMException.
            client.Set_Appserver(args[0], args[1]);

            object login;
            string error;
            var code = client.ProgramLogin(new object[] { args[2], args[3] }, out login, out error);
            Console.WriteLine("ProgramLogin: " + code + " " + error);
            // Every later call needs a logged-in session, and the server refuses calls from a
            // session that has not logged in.
            if (code != 0)
                return 1;
            Console.WriteLine("  session: " + string.Join(", ", (object[])login));

            object ownerData = null;
            int errorCount;
            // This runs before AS_GetRecords because the server faults when a provider has no data
            // stored yet.
            client.AS_ApplyUpdates("clientes", Encoding.UTF8.GetBytes("packet from " + args[2]), -1, out errorCount, ref ownerData);
            Console.WriteLine("AS_ApplyUpdates: " + errorCount + " errors");

            int recsOut;
            object parameters = DBNull.Value;
            var packet = (byte[])client.AS_GetRecords("clientes", -1, out recsOut, 0, null, ref parameters, ref ownerData);
            Console.WriteLine("AS_GetRecords: " + Encoding.UTF8.GetString(packet));

            Console.WriteLine("BuscarFechaServidor: " + client.BuscarFechaServidor());

            object result;
            code = client.EjecutarSQL(new object[] { "SELECT * FROM clientes WHERE id = ?", 7 }, out result, out error);
            Console.WriteLine("EjecutarSQL: " + code + " " + error + " " + string.Join(", ", (object[])result));

            client.Dispose();
            Console.WriteLine("Disposed");
            return 0;
        }
    }
}
