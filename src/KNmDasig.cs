/*
 * Exposes a COM-visible object that passes its data calls on to a WCF service channel held in com.
 * It reshapes COM arguments such as DBNull or single values into the object arrays the contract
 * expects, and turns service errors into COMException. Set_Appserver must run first to record host
 * and port and build the channel. ProgramLogin keeps its input so InicializaServer can later
 * rebuild the channel, log in again and let the failing call be repeated once. Dispose closes or
 * aborts whichever channel is current.
 */
using System;
using System.ServiceModel;
namespace KNmDasigBD
{
    /// <summary>
    /// COM contract for the non-AS_ methods; the class below implements it by passing each call to
    /// the matching operation on the service channel.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("D92F9FD5-401C-437B-A07B-69500E105F50")]
    public interface IKNmDasig
    {
        void Set_Appserver(string host, string port);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }
    /// <summary>
    /// AutoDual exposes the class's own members, including the AS_ methods from Midas.IAppServer,
    /// to late- and early-bound COM clients. FaultException is caught before CommunicationException
    /// in every method because it derives from it; reversed, service faults would trigger
    /// reconnection instead of being reported.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
    [System.Runtime.InteropServices.Guid("DF436643-774B-43D6-A3AE-787FB8C6E414")]
    [System.Runtime.InteropServices.ProgId("KNmDasigBD.KNmDasig")]
    public class KNmDasig : IKNmDasig, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Null until Set_Appserver runs, so any forwarding call made before that fails with
        /// NullReferenceException, which the general catch turns into a COMException.
        /// </summary>
        ServiceReference.IKNmDasigWCF com;
        /// <summary>
        /// Last login input, saved by ProgramLogin and replayed by InicializaServer; the out fields
        /// below only receive that replay's results.
        /// </summary>
        object g_data_in;
        object g_data_out;
        string g_Txterror;
        /// <summary>
        /// Endpoint remembered by Set_Appserver so InicializaServer can rebuild the channel without
        /// the caller; null if Set_Appserver was never called.
        /// </summary>
        string g_host;
        string g_port;
        /// <summary>
        /// On CommunicationException or TimeoutException it reconnects and repeats the call once.
        /// An exception from that second attempt is raised from inside the catch block, so it
        /// reaches the caller unwrapped rather than as a COMException.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            object oTempRS;
            try
            {
                oTempRS = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result is returned as DBNull.Value so the COM caller gets a null variant
                // instead of an empty one.
                if (oTempRS == null)
                    return System.DBNull.Value;
                else
                    return oTempRS;
            } 
            catch (FaultException ex) { throw new System.Runtime.InteropServices.COMException(ex.Message); }
            catch (System.ServiceModel.CommunicationException)
            { InicializaServer(); oTempRS = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData); if (oTempRS == null) return System.DBNull.Value; else return oTempRS; }
            catch (TimeoutException)
            { InicializaServer(); oTempRS = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData); if (oTempRS == null) return System.DBNull.Value; else return oTempRS; }
            catch (Exception ex) { throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message); }
        }
        /// <summary>
        /// Params is normalised to an object array before the call. For example, DBNull becomes ""
        /// and then { "" }; a plain string "x" becomes { "x" }; an existing object[] is passed
        /// through unchanged. Any values the service writes back into dTemp are dropped, because
        /// Params is reset afterwards.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            if (CommandText == null) CommandText = "";
            // Turning DBNull into "" means the next step wraps a string, not a DBNull, as the
            // single array element.
            if (Params is System.DBNull) Params = "";
            object[] dTemp;
            if (Params is object[])
                dTemp = (object[])Params;
            else
            {
                dTemp = new object[1];
                dTemp[0] = Params;
            }
            
            object oTempRS;
            try
            {
                oTempRS = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref dTemp, ref OwnerData);
                Params = ""; //limpio para que Update no reporte error
                return oTempRS;
            } 
            catch (FaultException ex) { throw new System.Runtime.InteropServices.COMException(ex.Message); }
            catch (System.ServiceModel.CommunicationException) { InicializaServer(); oTempRS = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref dTemp, ref OwnerData); Params = ""; return oTempRS; }
            catch(TimeoutException) { InicializaServer(); oTempRS = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref dTemp, ref OwnerData); Params = ""; return oTempRS; }
            catch (Exception ex) { throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message); }
        }
        /// <summary>
        /// The argument is cast to object[] inside the try, so a value that is neither DBNull nor
        /// an array ends as a COMException naming InvalidCastException. Communication errors
        /// reconnect and repeat once. Timeouts are not repeated; the caller gets the inactivity
        /// message.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] d = null;
            try {
            if (!(Data is System.DBNull))
                d = (object[])Data;
            else
            {
                d = new object[1];
                d[0] = "";
            }
            return com.AS_DataRequest(ProviderName, d); }
            catch (FaultException ex) { throw new System.Runtime.InteropServices.COMException(ex.Message); }
            catch (System.ServiceModel.CommunicationException) { InicializaServer(); return com.AS_DataRequest(ProviderName, d); }
            catch (TimeoutException ex) { throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + MensajeInactividad); }
            catch (Exception ex) { throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message); }
        }
        /// <summary>
        /// Same error handling as AS_DataRequest: reconnect and repeat on CommunicationException,
        /// inactivity message on TimeoutException.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try { return com.AS_GetProviderNames(); }
            catch (FaultException ex) { throw new System.Runtime.InteropServices.COMException(ex.Message); }
            catch (System.ServiceModel.CommunicationException) { InicializaServer(); return com.AS_GetProviderNames(); }
            catch (TimeoutException ex) { throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + MensajeInactividad); }
            catch (Exception ex) { throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message); }
        }
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try { return com.AS_GetParams(ProviderName, ref OwnerData); }
            catch (FaultException ex) { throw new System.Runtime.InteropServices.COMException(ex.Message); }
            catch (System.ServiceModel.CommunicationException) { InicializaServer(); return com.AS_GetParams(ProviderName, ref OwnerData); }
            catch (TimeoutException ex) { throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + MensajeInactividad); }
            catch (Exception ex) { throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message); }
        }
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try { return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData); }
            catch (FaultException ex) { throw new System.Runtime.InteropServices.COMException(ex.Message); }
            catch (System.ServiceModel.CommunicationException) { InicializaServer(); return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData); }
            catch (TimeoutException ex) { throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + MensajeInactividad); }
            catch (Exception ex) { throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message); }
        }
        /// <summary>
        /// Unlike the other AS_ methods, a communication failure is not retried. It is reported
        /// with the exception's own message, and Params and OwnerData keep whatever state they had.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try { com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData); }
            catch (FaultException ex) { throw new System.Runtime.InteropServices.COMException(ex.Message); }
            catch (System.ServiceModel.CommunicationException ex) { throw new System.Runtime.InteropServices.COMException(ex.Message); }
            catch (TimeoutException ex) { throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + MensajeInactividad); }
            catch (Exception ex) { throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message); }
        }
        /// <summary>
        /// g_data_in is saved before the call, so even an attempt that fails is the one
        /// InicializaServer replays. A communication failure or timeout does not throw. It returns
        /// 0, puts 0 in p_data_out and the message in p_txtError, and InicializaServer treats that
        /// 0 as success.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            //para poder actualizar becauso se perdio la conexion tempora
                g_data_in = p_data_in;            
            try {
                //para realizar el envio a server lo que esta en p_data_in
                object[] d = (object[])p_data_in;
                object[] p_data_out2;
                int retorno = com.ProgramLogin(d, out p_data_out2, out p_txtError);
                p_data_out = p_data_out2;                
                return retorno;
            }
            catch (FaultException ex) { throw new System.Runtime.InteropServices.COMException(ex.Message); }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // Because 0 is not 1, a failed replay inside InicializaServer does not throw
                // there; the caller's operation is then retried on the new channel, and that retry
                // raises any further error.
                p_data_out = 0; p_txtError = ex.Message; return 0;               
            }
            catch (TimeoutException ex) { p_data_out = 0; p_txtError = ex.Message; return 0; }
            catch (Exception ex) { throw new System.Runtime.InteropServices.COMException(ex.Message); }
        }

        /// <summary>
        /// The cast to object[] sits outside the try, so a non-array, non-DBNull argument raises
        /// InvalidCastException directly rather than a COMException. Communication errors and
        /// timeouts are not retried.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] d;
            // DBNull becomes the one-element array { "" }, the same substitute used by
            // AS_DataRequest.
            if (pDataIN is System.DBNull)
            {
                d = new object[1];
                d[0] = "";
            }
            else
                d = (object[])pDataIN;
            try
            {
                object[] pDataOUT2;
                int retorno = com.Generic(d, out pDataOUT2);
                pDataOUT = pDataOUT2;
                return retorno;
            }
            catch (FaultException ex) { throw new System.Runtime.InteropServices.COMException(ex.Message); }
            catch (System.ServiceModel.CommunicationException ex) { throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + MensajeInactividad); }
            catch (TimeoutException ex) { throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + MensajeInactividad); }
            catch (Exception ex) { throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message); }
        }

        /// <summary>
        /// This and the methods down to GenerarRMT, plus AsignaEmpresa, never reconnect.
        /// Communication errors and timeouts both become a COMException whose text is the exception
        /// type name, two spaces and the inactivity message.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try { return com.BuscarFechaServidor(); }
            catch (FaultException ex) { throw new System.Runtime.InteropServices.COMException(ex.Message); }
            catch (System.ServiceModel.CommunicationException ex) { throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + MensajeInactividad); }
            catch (TimeoutException ex) { throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + MensajeInactividad); }
            catch (Exception ex) { throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message); }
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            try
            { com.ActualizarSalidas(pStCodProg); }
            catch (FaultException ex) { throw new System.Runtime.InteropServices.COMException(ex.Message); }
            catch (System.ServiceModel.CommunicationException ex) { throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + MensajeInactividad); }
            catch (TimeoutException ex) { throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + MensajeInactividad); }
            catch (Exception ex) { throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message); }
        }

        /// <summary>
        /// The program array must be an object[]; the service's output array is handed back as a
        /// plain object so COM can marshal it as a variant.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] pdataIN = (object[])pArrPrograma;
                object[] pDataOUT2;
                com.BuscarPathProgramaArreglo(pdataIN, pStParams, pStTipUsua, pStCodUsua, out pDataOUT2);
                pDataOUT = pDataOUT2;
            }
            catch (FaultException ex) { throw new System.Runtime.InteropServices.COMException(ex.Message); }
            catch (System.ServiceModel.CommunicationException ex) { throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + MensajeInactividad); }
            catch (TimeoutException ex) { throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + MensajeInactividad); }
            catch (Exception ex) { throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message); }
        }

        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] pdataIN = (object[])pDataIN;
                int rmtReturn = com.GenerarRMT(pdataIN);
                return rmtReturn;
            }
            catch (FaultException ex) { throw new System.Runtime.InteropServices.COMException(ex.Message); }
            catch (System.ServiceModel.CommunicationException ex) { throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + MensajeInactividad); }
            catch (TimeoutException ex) { throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + MensajeInactividad); }
            catch (Exception ex) { throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message); }
        }

        /// <summary>
        /// User-facing text appended to the exception type name whenever a call is given up because
        /// of a timeout or lost connection.
        /// </summary>
        private string MensajeInactividad = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        
        /// <summary>
        /// Rebuilds the channel from the saved endpoint and replays the saved login. A return of
        /// exactly 1 is treated as failure and raised with the login's error text; any other value
        /// lets the caller repeat its operation. Calling it before any ProgramLogin replays a null
        /// input, which fails the cast and surfaces as a COMException.
        /// </summary>
        private void InicializaServer() {
            Set_Appserver(g_host, g_port);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
                throw new System.Runtime.InteropServices.COMException(g_Txterror);
        }
        
        /// <summary>
        /// Called both by COM clients and by InicializaServer, so the endpoint fields are
        /// overwritten on every call, even when reconnecting to the same host and port.
        /// </summary>
        public void Set_Appserver(string host, string port)
        {
            g_host = host;
            g_port = port;
            // Each call builds a new channel and aborts the one it replaces.
            ServiceReference.IKNmDasigWCF anterior = com;
            com = new ValreviaDiscovery.ServiceWrapper<ServiceReference.IKNmDasigWCF>(host, port).Channel;
            if (anterior != null) ((IClientChannel)anterior).Abort();
        }
        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// A faulted WCF channel cannot be closed cleanly, so it is aborted; any other state gets
        /// an orderly Close. Nothing happens if no channel was ever built.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                    ((IClientChannel)com).Abort();
                else
                    ((IClientChannel)com).Close();
        }

        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] pdataIN = (object[])pDataIN;
                com.AsignaEmpresa(pdataIN);
            }
            catch (FaultException ex) { throw new System.Runtime.InteropServices.COMException(ex.Message); }
            catch (System.ServiceModel.CommunicationException ex) { throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + MensajeInactividad); }
            catch (TimeoutException ex) { throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + MensajeInactividad); }
            catch (Exception ex) { throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message); }
        }

        /// <summary>
        /// Like AS_ApplyUpdates, it reconnects and repeats once on both CommunicationException and
        /// TimeoutException. The retry repeats the cast and the out assignments, because the
        /// attempt inside the try may have failed before setting them.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] pdataIN = (object[])pDataIN;
                object[] pDataOUT2;
                int piRetorno = com.EjecutarSQL(pdataIN, out pDataOUT2, out pStError);
                pDataOUT = pDataOUT2;
                return piRetorno;
            }
            catch (FaultException ex) { throw new System.Runtime.InteropServices.COMException(ex.Message); }
            catch (System.ServiceModel.CommunicationException) { InicializaServer(); object[] pdataIN = (object[])pDataIN; object[] pDataOUT2; int piRetorno = com.EjecutarSQL(pdataIN, out pDataOUT2, out pStError); pDataOUT = pDataOUT2; return piRetorno; }
            catch (TimeoutException) { InicializaServer(); object[] pdataIN = (object[])pDataIN; object[] pDataOUT2; int piRetorno = com.EjecutarSQL(pdataIN, out pDataOUT2, out pStError); pDataOUT = pDataOUT2; return piRetorno; }
            catch (Exception ex) { throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message); }
        }
    }
}
