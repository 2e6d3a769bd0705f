using System;

namespace AppServerBridge
{
    /// <summary>
    /// Early-bound COM contract for the methods specific to this application. The data-provider AS_
    /// methods come from Midas.IAppServer instead.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("E5064473-AA51-4D0D-8AAC-3249D85CC47F")]
    public interface IAppServerClient
    {
        /// <summary>
        /// Has to be called before any other member. It creates the channel that every call uses.
        /// </summary>
        void Set_Appserver(string host, string port);
       
        /// <summary>
        /// A return value of 1 means the login was rejected, and p_txtError holds the reason.
        /// </summary>
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }
}
