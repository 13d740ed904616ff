/*
 * Declares the COM-visible interface, with a fixed GUID, that KBpRacev implements to pass login,
 * generic calls, server date, SQL and related requests to a WCF service.
 */
using System;
using System.Runtime.InteropServices;

namespace KBpRacevBD
{
    [ComVisible(true),Guid("C668AA51-B685-4604-813C-42DF49186C7D")]
    public interface IKBpRacev
    {
        /// <summary>
        /// KBpRacev builds its service channel here, so this call must come before any other
        /// member.
        /// </summary>
        void Set_Appserver(string valueA, string valueB);

        int ProgramLogin(Object p_data_in, out Object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }
}
