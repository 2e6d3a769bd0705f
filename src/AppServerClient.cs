using System;
using AppServerBridge.ServiceReference;
using KactusDiscovery;

namespace AppServerBridge
{
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
    [System.Runtime.InteropServices.Guid("569EAB12-1A6E-48EE-BFF4-B01702CCA385")]
	[System.Runtime.InteropServices.ProgId("KNmRvepmBD.KNmRvepm")]
    public class AppServerClient : IAppServerClient, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Channel for the current session. It is null until Set_Appserver runs, so every call
        /// before that fails, and that failure is rethrown as a COMException.
        /// </summary>
        private IAppServerWcf com;
        /// <summary>
        /// Last login payload given to ProgramLogin. InicializaServer replays it after a
        /// communication failure or timeout.
        /// </summary>
        private object g_data_in;
        private object g_data_out;
        private string g_Txterror;
        /// <summary>
        /// Connection arguments from the last Set_Appserver call. InicializaServer reuses them to
        /// build a new channel.
        /// </summary>
        private string g_host;
        private string g_port;
#region Automation

        #region Methods

        /// <summary>
        /// Returns DBNull.Value instead of null, so a COM caller gets a null variant it can test. A
        /// communication failure or timeout reconnects, logs in again and retries once. A second
        /// failure is not caught here.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                var temp = com.AS_ApplyUpdates(ProviderName,Delta,MaxErrors,out ErrorCount,ref OwnerData);
                if (temp == null)
                    return DBNull.Value;
                return temp;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                // A fault from the service passes its message through unchanged. The generic
                // handler at the end puts the exception type name in front of the message.
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // The faulted channel is replaced, not reused. The retry happens outside this try,
                // so a second failure escapes as the raw WCF exception.
                InicializaServer();
                var temp = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (temp == null)
                    return DBNull.Value;
                return temp;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                var temp = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (temp == null)
                    return DBNull.Value;
                return temp;
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// The contract needs Params as object[]. Null CommandText becomes an empty string. DBNull
        /// Params becomes an empty string. Any other non-array value is wrapped in a one-element
        /// array.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
           
            if (CommandText == null)
            {
                CommandText = "";
            }

            if (Params is DBNull)
            {
                Params = "";
            }

            object[] arr;
            // The DBNull test is always true at this point. Params was already replaced when it
            // was DBNull, and a DBNull is never an object[].
            if (Params is object[] && !(Params is DBNull)) 
            {
                arr = (object[])Params;
            }
            else 
            {
                arr = new object[1];
                arr[0] = Params;
            }

            try
            {               
                var temp = com.AS_GetRecords(ProviderName, Count,out RecsOut, Options, CommandText, ref arr, ref OwnerData);
                // Params is cleared after every successful call. Values the service sends back
                // through the array are not returned to the caller.
                Params = "";
                return temp;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                // The retry sends arr again. arr may already have been changed by the failed call,
                // because it is passed by ref.
                var temp = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref arr, ref OwnerData);
                Params = "";
                return temp;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                var temp = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref arr, ref OwnerData);
                Params = "";
                return temp;
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Any Data that is not DBNull must be an object[]. Anything else throws
        /// InvalidCastException before the try block, so it is not wrapped in a COMException.
        /// DBNull becomes a one-element array holding an empty string.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
         
            object[] arr;
            if (!(Data is DBNull))
            {
                arr = (object[])Data;
            }
            else
            {
                arr = new Object[1];
                arr[0] = "";
            }

            try
            {
                return com.AS_DataRequest(ProviderName, arr);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, arr);
            }
            catch (TimeoutException ex)
            {
                // Here a timeout is not retried. It is reported with the session-expired text held
                // in SessionExpiredMessage.
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + SessionExpiredMessage);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + SessionExpiredMessage);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + SessionExpiredMessage);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + SessionExpiredMessage);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Unlike the other AS_ methods, this one does not reconnect on a communication failure.
        /// The failure goes straight back to the caller.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + SessionExpiredMessage);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        #endregion
#endregion


        /// <summary>
        /// Text added after the exception type name when a communication failure or timeout is not
        /// retried. It tells the user the session has expired.
        /// </summary>
        private string SessionExpiredMessage = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        public AppServerClient()
        {
        }

        /// <summary>
        /// Rebuilds the channel from the saved connection arguments and repeats the last login.
        /// Set_Appserver has to have run before this. A login that returns 1 is raised as a
        /// COMException carrying the login's error text.
        /// </summary>
        void InicializaServer()
        {
            Set_Appserver(g_host, g_port);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new System.Runtime.InteropServices.COMException(g_Txterror);
            }
        }

        public void Set_Appserver(string host, string port)
        {
            g_host = host;
            g_port = port;

            // The old channel is aborted before it is replaced, so reconnects do not leave it open.
            if (com != null)
            {
                ((System.ServiceModel.IClientChannel)com).Abort();
            }
            com = new ServiceWrapper<IAppServerWcf>(host, port).Channel;

        }

        /// <summary>
        /// g_data_in is saved before the cast. A value that is not an object[] is still remembered,
        /// and the next reconnect's relogin will fail on it.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                g_data_in = p_data_in;
                object[] arr = (object[])p_data_in; 
                object[] tmpData_out;
                var temp = com.ProgramLogin(arr, out tmpData_out, out p_txtError);

                p_data_out = tmpData_out;
                return temp;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // Communication failures and timeouts are not thrown here. The method returns 1,
                // puts the message in p_txtError and sets p_data_out to the boxed integer 0.
                p_data_out = 0;
                p_txtError = ex.Message;
                return 1;
            }
            catch (TimeoutException ex)
            {
                p_data_out = 0;
                p_txtError = ex.Message;
                return 1;
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
        }

        /// <summary>
        /// DBNull input is replaced by a one-element array holding an empty string. Any other value
        /// must be an object[]. Communication failures and timeouts are reported without a
        /// reconnect.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] arr;
            if (!(pDataIN is DBNull))
            {
                arr = (object[])pDataIN;
            }
            else
            {
                arr = new Object[1];
                arr[0] = "";
            }

            try
            {
                object[] tmpData_out;
                var temp = com.Generic(arr, out tmpData_out);

                pDataOUT = tmpData_out;
                return temp;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + SessionExpiredMessage);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + SessionExpiredMessage);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + SessionExpiredMessage);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + SessionExpiredMessage);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + SessionExpiredMessage);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + SessionExpiredMessage);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// pArrPrograma must be an object[]. A cast failure is caught by the final handler and
        /// reported with its type name.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] arr = (object[])pArrPrograma;
                object[] tmp;
                     com.BuscarPathProgramaArreglo(arr, pStParams,  pStTipUsua,  pStCodUsua, out tmp);
                     pDataOUT = tmp;
                
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + SessionExpiredMessage);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + SessionExpiredMessage);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] arr = (object[])pDataIN;

                return com.GenerarRMT(arr);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + SessionExpiredMessage);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + SessionExpiredMessage);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] arr = (object[])pDataIN;

                com.AsignaEmpresa(arr);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + SessionExpiredMessage);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + SessionExpiredMessage);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Retries once after reconnecting, the same way AS_ApplyUpdates does. The cast is repeated
        /// because arr belongs to the try block's scope.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            
            try
            {
                object[] arr = (object[])pDataIN;
                object[] tmp;
                var temp = com.EjecutarSQL(arr,out tmp, out pStError);
                pDataOUT = tmp;
                return temp;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                object[] arr = (object[])pDataIN;
                object[] tmp;
                var temp = com.EjecutarSQL(arr, out tmp, out pStError);
                pDataOUT = tmp;
                return temp;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object[] arr = (object[])pDataIN;
                object[] tmp;
                var temp = com.EjecutarSQL(arr, out tmp, out pStError);
                pDataOUT = tmp;
                return temp;
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// A faulted channel must be aborted. Calling Close on it would throw. A Close that fails
        /// with a communication error or timeout aborts the channel too.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                // Casting to IClientChannel depends on com being a WCF channel proxy, which is
                // what ServiceWrapper.Channel is assigned from.
                var channel = (System.ServiceModel.IClientChannel)com;
                if (channel.State != System.ServiceModel.CommunicationState.Faulted)
                {
                    try
                    {
                        channel.Close();
                    }
                    catch (System.ServiceModel.CommunicationException)
                    {
                        channel.Abort();
                    }
                    catch (TimeoutException)
                    {
                        channel.Abort();
                    }
                }
                else
                {
                    channel.Abort();
                }
                
            }
           
        }
    }

}
