/*
 * Declares the COM-visible contract through which COM clients reach the gateway's login, generic
 * data, SQL and lookup calls, passing arrays as plain object values.
 */
using System;
using System.Runtime.InteropServices;

namespace PicpcGateway
{
    /// <summary>
    /// The fixed GUID is the interface's COM identity, so changing it breaks bound clients.
    /// </summary>
    [Guid("48269BD0-BF11-441E-9B1E-5CF0955BA48E")]
    [ComVisible(true)]
    public interface IPicpcComGateway
    {
        #region Funciones
        void Set_Appserver(string servidor, string puerto);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);

        #endregion
    }
}
