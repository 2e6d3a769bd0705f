// Stand-in for the application server, which is a whole database-backed application and is not
// rebuilt here. A console ServiceHost for the contract IAppServerWcf, so that AppServerClient can run:
// it has no database and every answer is computed from the call's inputs.
// Usage: mono AppServer.exe PORT
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using AppServerBridge.ServiceReference;

namespace AppServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var address = "net.tcp://localhost:" + args[0] + "/";
            var host = new ServiceHost(typeof(AppServerStandIn));
            host.AddServiceEndpoint(typeof(IAppServerWcf), new NetTcpBinding(SecurityMode.None), address);
            host.Open();
            Console.WriteLine("listening on " + address);
            Thread.Sleep(Timeout.Infinite);
        }
    }

    /// <summary>
    /// One instance per session. The provider store is shared by the whole process.
    /// </summary>
    [ServiceBehavior(IncludeExceptionDetailInFaults = true)]
    public class AppServerStandIn : IAppServerWcf
    {
        static readonly Dictionary<string, object> ProviderData = new Dictionary<string, object>();
        static readonly Dictionary<string, object> ProviderParams = new Dictionary<string, object>();
        string user;
        string empresa;

        void Log(string operation, params object[] inputs)
        {
            Console.WriteLine("[" + user + "/" + empresa + "] " + operation + "(" + string.Join(", ", inputs.Select(Show)) + ")");
        }

        static string Show(object value)
        {
            if (value is object[] items)
                return "[" + string.Join(", ", items.Select(Show)) + "]";
            if (value is byte[] bytes)
                return bytes.Length + " bytes";
            return value == null ? "null" : value.ToString();
        }

        /// <summary>
        /// Logs the call and refuses it when the session has not logged in.
        /// </summary>
        void Begin(string operation, params object[] inputs)
        {
            Log(operation, inputs);
            if (user == null)
                throw new FaultException("Session not logged in: call ProgramLogin first");
        }

        static void RefuseEmpty(string value, string what)
        {
            if (string.IsNullOrEmpty(value))
                throw new FaultException(what + " is empty");
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Log("ProgramLogin", pDataIN);
            var name = pDataIN[0] as string;
            if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(pDataIN[1] as string))
            {
                pDataOUT = null;
                pStError = "User and password are required";
                return 1;
            }
            user = name;
            pDataOUT = new object[] { user, OperationContext.Current.SessionId };
            pStError = "";
            return 0;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Begin("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
            lock (ProviderData)
                ProviderData[ProviderName] = Delta;
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Begin("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
            lock (ProviderData)
            {
                if (!ProviderData.TryGetValue(ProviderName, out var data))
                    throw new FaultException("Provider " + ProviderName + " has no data");
                RecsOut = Count;
                return data;
            }
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Begin("AS_DataRequest", ProviderName, Data);
            return string.Join(",", Data);
        }

        public object AS_GetProviderNames()
        {
            Begin("AS_GetProviderNames");
            lock (ProviderData)
                return string.Join(",", ProviderData.Keys);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Begin("AS_GetParams", ProviderName, OwnerData);
            lock (ProviderParams)
                return ProviderParams.TryGetValue(ProviderName, out var value) ? value : null;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Begin("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Begin("AS_Execute", ProviderName, CommandText, Params, OwnerData);
            lock (ProviderParams)
                ProviderParams[ProviderName] = Params;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Begin("Generic", pDataIN);
            pDataOUT = (object[])pDataIN.Clone();
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Log("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Begin("ActualizarSalidas", pStCodProg);
            RefuseEmpty(pStCodProg, "Program code");
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Begin("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = pArrPrograma.Select(code => (object)("programs/" + code + ".exe")).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Begin("GenerarRMT", pDataIN);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Begin("AsignaEmpresa", pDataIN);
            var value = string.Concat(pDataIN);
            RefuseEmpty(value, "Company");
            empresa = value;
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Begin("EjecutarSQL", pDataIN);
            var statement = pDataIN[0] as string;
            if (string.IsNullOrWhiteSpace(statement))
            {
                pDataOUT = null;
                pStError = "The SQL statement is empty";
                return 1;
            }
            // No database here: the reply only echoes the statement and the number of its parameters.
            pDataOUT = new object[] { statement, pDataIN.Length - 1 };
            pStError = "";
            return 0;
        }
    }
}
