/*
 * Bridges COM callers to a session-based WCF service. Each public method converts COM-style
 * arguments such as DBNull or single values into the arrays the service contract expects, forwards
 * the call over the channel held in com, and rethrows failures as COMException. Set_Appserver must
 * run first because it creates the channel, and ProgramLogin should follow because it records the
 * login payload that reconnection replays. For some operations a CommunicationException or
 * TimeoutException triggers InicializaServer, which rebuilds the channel from the stored server
 * and port, logs in again and retries the call once; the others report such errors with an
 * inactivity message instead. Dispose closes or aborts the channel according to its state.
 */
using Midas;
using System;
using KactusDiscovery;
using System.ServiceModel;
using PicpcGateway.ServiceReference;
using System.Runtime.InteropServices;

namespace PicpcGateway
{
    /// <summary>
    /// Registers the class for COM with a fixed class GUID and the ProgId that late-bound clients
    /// use to create it; AutoDual also exposes a class interface built from the public members, so
    /// adding or reordering members changes its layout.
    /// </summary>
    [Guid("A80D811A-BAEE-4272-94D7-993AA5F4BD3F")]
    [ComVisible(true), ClassInterface(ClassInterfaceType.AutoDual)]
    [ProgId("KNmPicpcBD.KNmPicpc")]
    public class PicpcComGateway : IPicpcComGateway, IAppServer, IDisposable
    {
        #region Código generado por el administrador de objetos
        /// <summary>
        /// Created by Set_Appserver and replaced on each reconnect; it is null until Set_Appserver
        /// runs, so an earlier call fails and the catch-all handlers report it as a COMException.
        /// </summary>
        private IPicpcWcfService com;
        /// <summary>
        /// Login payload from the most recent ProgramLogin call, replayed by InicializaServer after
        /// a connection failure.
        /// </summary>
        private object g_data_in;
        private object g_data_out;
        private string g_Txterror;
        /// <summary>
        /// Server and port from the last Set_Appserver call, reused to rebuild the channel on
        /// reconnect.
        /// </summary>
        private string g_servidor;
        private string g_puerto;

        public PicpcComGateway()
        {
        }

        /// <summary>
        /// Appended to COMException messages for timeouts and, in some methods, communication
        /// errors; it says the inactivity time was exceeded and asks the user to sign in again.
        /// </summary>
        private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        #region Funciones Remotes
        /// <summary>
        /// Reconnects by rebuilding the channel and replaying the stored login; only a login result
        /// of 1 counts as failure, and then the login's error text becomes a COMException.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_servidor, g_puerto);

            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new System.Runtime.InteropServices.COMException(g_Txterror);
            }
        }
        /// <summary>
        /// Stores the endpoint for later reconnects, then creates the channel that every other
        /// method uses.
        /// </summary>
        public void Set_Appserver(string servidor, string puerto)
        {
            g_servidor = servidor;
            g_puerto = puerto;


            com = new ServiceWrapper<IPicpcWcfService>(servidor, puerto).Channel;
        }
        #endregion

        #region Miembros de IAppServer
        /// <summary>
        /// FaultException must be caught before CommunicationException because it derives from it;
        /// otherwise server-side faults would trigger a reconnect and retry instead of being
        /// reported.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                object RetVal = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                // A null result becomes DBNull.Value so the COM caller receives a database null
                // rather than a null reference.
                if (RetVal == null)
                    return System.DBNull.Value;
                else
                    return RetVal;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // Reconnect and log in again, then retry once; the retry runs outside any handler,
                // so a second failure, or an exception from InicializaServer, reaches the caller
                // unwrapped.
                InicializaServer();

                object RetVal = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                if (RetVal == null)
                    return System.DBNull.Value;
                else
                    return RetVal;
            }
            catch (System.TimeoutException)
            {
                // TimeoutException does not derive from CommunicationException, so it needs its
                // own handler; it follows the same reconnect-and-retry path.
                InicializaServer();

                object RetVal = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                if (RetVal == null)
                    return System.DBNull.Value;
                else
                    return RetVal;
            }
            catch (System.Exception ex)
            {
                // The exception's full type name is prefixed to its message with no separator, for
                // example System.InvalidCastException followed directly by its text.
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }
        #endregion

        #region Miembros de IAppServer
        /// <summary>
        /// A null CommandText becomes an empty string, and a DBNull Params becomes an empty string
        /// that is then wrapped in an array.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            if (CommandText == null)
                CommandText= "";
               
            if (Params is DBNull )
                Params= "";

            object[] oParametros;
            // The service expects object[]: Params = 5 is sent as a one-element array holding 5,
            // DBNull as one holding an empty string, and an existing array unchanged.
            if (Params is object[])            
                oParametros = (object[])Params;            
            else
            {
                oParametros = new object[1];
                oParametros[0] = Params;
            }

            try
            {
                object RetVal = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref oParametros, ref OwnerData);
                // The caller's Params is overwritten with an empty string; parameters returned by
                // the service in oParametros are not copied back.
                Params = "";

                return RetVal;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // Same reconnect-and-retry-once path as AS_ApplyUpdates, reusing the already
                // normalized oParametros.
                InicializaServer();
                object RetVal = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref oParametros, ref OwnerData);
                Params = "";

                return RetVal;
            }
            catch (System.TimeoutException)
            {
                InicializaServer();
                object RetVal = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref oParametros, ref OwnerData);
                Params = "";

                return RetVal;
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }
        #endregion

        #region Miembros de IAppServer
        /// <summary>
        /// Any Data other than DBNull is cast to object[] before the try block, so a non-array
        /// value raises InvalidCastException directly rather than a COMException; DBNull is sent as
        /// a one-element array holding an empty string.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] oData;

            if (!(Data is DBNull))
                oData = (object[])Data;
            else
            {
             oData = new object[1];
             oData[0]="";
            }
            try
            {              
                // Only a CommunicationException is retried after reconnecting; a timeout is
                // reported with the inactivity message and no retry.
                return com.AS_DataRequest(ProviderName, oData);
            }
            catch (System.ServiceModel.FaultException ex) { throw new System.Runtime.InteropServices.COMException(ex.Message); }
            catch (System.ServiceModel.CommunicationException) { InicializaServer(); return com.AS_DataRequest(ProviderName, oData); }
            catch (System.TimeoutException ex) { throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message); }
            catch (System.Exception ex) { throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message); }
        }


        /// <summary>
        /// Handles errors like AS_DataRequest: reconnect and retry once on communication failure,
        /// inactivity message on timeout.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try { return com.AS_GetProviderNames(); }
            catch (System.ServiceModel.FaultException ex) { throw new System.Runtime.InteropServices.COMException(ex.Message); }
            catch (System.ServiceModel.CommunicationException) { InicializaServer(); return com.AS_GetProviderNames(); }
            catch (System.TimeoutException ex) { throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message); }
            catch (System.Exception ex) { throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message); }
        }

        /// <summary>
        /// Retrieves a provider's parameters, passing OwnerData through by reference, with the same
        /// retry and timeout handling as AS_GetProviderNames.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try { return com.AS_GetParams(ProviderName, ref OwnerData); }
            catch (System.ServiceModel.FaultException ex) { throw new System.Runtime.InteropServices.COMException(ex.Message); }
            catch (System.ServiceModel.CommunicationException) { InicializaServer(); return com.AS_GetParams(ProviderName, ref OwnerData); }
            catch (System.TimeoutException ex) { throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message); }
            catch (System.Exception ex) { throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message); }
        }

        /// <summary>
        /// Forwards Row and RequestType to the provider, with the same error handling as
        /// AS_GetParams.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try { return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData); }
            catch (System.ServiceModel.FaultException ex) { throw new System.Runtime.InteropServices.COMException(ex.Message); }
            catch (System.ServiceModel.CommunicationException) { InicializaServer(); return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData); }
            catch (System.TimeoutException ex) { throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message); }
            catch (System.Exception ex) { throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message); }
        }
        /// <summary>
        /// Never retries: communication errors are rethrown with their own message and timeouts
        /// with the inactivity message.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try { com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData); }
            catch (System.ServiceModel.FaultException ex) { throw new System.Runtime.InteropServices.COMException(ex.Message); }
            catch (System.ServiceModel.CommunicationException ex) { throw new System.Runtime.InteropServices.COMException(ex.Message); }
            catch (System.TimeoutException ex) { throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message); }
            catch (System.Exception ex) { throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message); }
        }
        #endregion

        #region Funciones Combinacion SmartRecords y appserver
        /// <summary>
        /// p_data_in is saved before the call so that InicializaServer can replay it, even if this
        /// login fails.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                g_data_in = p_data_in;
                object[] pdata;
                // A p_data_in that is not an object[] fails this cast and is rethrown from the
                // final handler as a COMException.
                int i = com.ProgramLogin((object[])p_data_in, out pdata, out p_txtError);
                p_data_out = pdata;
                return i;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // Communication failures and timeouts do not throw here: the method returns 0 with
                // p_data_out set to 0 and the exception text in p_txtError.
                p_data_out = 0;
                p_txtError = ex.Message;
                return (0);
            }
            catch (System.TimeoutException ex)
            {
                p_data_out = 0;
                p_txtError = ex.Message;
                return (0);
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
        }

        /// <summary>
        /// DBNull input is sent as a one-element array holding an empty string; any other value is
        /// cast to object[] outside the try block.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] pdata_in;
            if (pDataIN is DBNull)
            {
                pdata_in = new object[1] {""};

            }

            else
                pdata_in = (object[])pDataIN;

            // No retry: communication errors and timeouts both become a COMException carrying the
            // exception type name and the inactivity message.
            try
            {

                object[] pdata;
                int i = com.Generic(pdata_in, out pdata);
                pDataOUT = pdata;
                return i;
            }
            catch (System.ServiceModel.FaultException ex) { throw new System.Runtime.InteropServices.COMException(ex.Message); }
            catch (System.ServiceModel.CommunicationException ex) { throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message); }
            catch (System.TimeoutException ex) { throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message); }
            catch (System.Exception ex) { throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message); }
        }

        /// <summary>
        /// Like the other methods after it except EjecutarSQL, this one never retries, and its
        /// COMException text joins the type name and message with two spaces.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try { return com.BuscarFechaServidor(); }
            catch (System.ServiceModel.FaultException ex) { throw new System.Runtime.InteropServices.COMException(ex.Message); }
            catch (System.ServiceModel.CommunicationException ex) { throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message); }
            catch (System.TimeoutException ex) { throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message); }
            catch (System.Exception ex) { throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message); }
        }

        /// <summary>
        /// Sends the program code to the service; errors are handled as in BuscarFechaServidor.
        /// </summary>
        public void ActualizarSalidas(string pStCodProg)
        {
            try { com.ActualizarSalidas(pStCodProg); }
            catch (System.ServiceModel.FaultException ex) { throw new System.Runtime.InteropServices.COMException(ex.Message); }
            catch (System.ServiceModel.CommunicationException ex) { throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message); }
            catch (System.TimeoutException ex) { throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message); }
            catch (System.Exception ex) { throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message); }
        }

        /// <summary>
        /// The service fills pdataOUT, which is copied to the COM out parameter; a pArrPrograma
        /// that is not an object[] fails the cast into the catch-all handler.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] pdataOUT;
                com.BuscarPathProgramaArreglo((object[])pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out pdataOUT);
                pDataOUT = pdataOUT;

            }
            catch (System.ServiceModel.FaultException ex) { throw new System.Runtime.InteropServices.COMException(ex.Message); }
            catch (System.ServiceModel.CommunicationException ex) { throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message); }
            catch (System.TimeoutException ex) { throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message); }
            catch (System.Exception ex) { throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message); }
        }

        /// <summary>
        /// Returns the service's integer result unchanged; pDataIN must be an object[].
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                return com.GenerarRMT((object[])pDataIN);
            }
            catch (System.ServiceModel.FaultException ex) { throw new System.Runtime.InteropServices.COMException(ex.Message); }
            catch (System.ServiceModel.CommunicationException ex) { throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message); }
            catch (System.TimeoutException ex) { throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message); }
            catch (System.Exception ex) { throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message); }
        }

        /// <summary>
        /// Sends pDataIN as an object[] and returns nothing; errors are handled as in
        /// BuscarFechaServidor.
        /// </summary>
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                com.AsignaEmpresa((object[])pDataIN);

            }
            catch (System.ServiceModel.FaultException ex) { throw new System.Runtime.InteropServices.COMException(ex.Message); }
            catch (System.ServiceModel.CommunicationException ex) { throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message); }
            catch (System.TimeoutException ex) { throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message); }
            catch (System.Exception ex) { throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message); }
        }

        /// <summary>
        /// Returns the service's integer result, with output rows in pDataOUT and error text in
        /// pStError.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] pdataOUT;
                // On a communication failure or timeout the handlers below reconnect, log in again
                // and repeat this call once, like AS_ApplyUpdates.
                int i = com.EjecutarSQL((object[])pDataIN, out pdataOUT, out pStError);
                pDataOUT = pdataOUT;
                return i;
            }
            catch (System.ServiceModel.FaultException ex) { throw new System.Runtime.InteropServices.COMException(ex.Message); }
            catch (System.ServiceModel.CommunicationException) { InicializaServer(); object[] pdataOUT; int i = com.EjecutarSQL((object[])pDataIN, out pdataOUT, out pStError); pDataOUT = pdataOUT; return i; }
            catch (System.TimeoutException) { InicializaServer(); object[] pdataOUT; int i = com.EjecutarSQL((object[])pDataIN, out pdataOUT, out pStError); pDataOUT = pdataOUT; return i; }
            catch (System.Exception ex) { throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message); }
        }

        #endregion

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }
        #region IDisposable Members
        /// <summary>
        /// A faulted WCF channel is aborted because Close on a faulted channel throws; any other
        /// state is closed normally, and nothing happens if Set_Appserver was never called.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                IClientChannel channel = (IClientChannel)com;
                if (channel.State == CommunicationState.Faulted)
                {
                    channel.Abort();
                }
                else
                {
                    channel.Close();
                }
            }
        }
        #endregion
      
        #endregion
    }
}
