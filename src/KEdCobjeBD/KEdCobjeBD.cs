/*
 * Exposes a COM-creatable object that forwards every IKEdCobje and IAppServer call to a remote WCF
 * service channel and converts WCF failures into COMException for the COM caller. Set_Appserver
 * must run first to build the channel and remember host and port, and ProgramLogin remembers the
 * latest login data. InicializaServer uses that shared state to rebuild the channel and replay the
 * login. Some methods reconnect this way after a CommunicationException and retry the call once,
 * while the others only report the failure. Dispose closes the channel, or aborts it when it is
 * faulted.
 */
using System;
using Midas;
using System.Runtime.InteropServices;
using System.ServiceModel;
namespace KEdCobjeBD
{
    [ComVisible(true)]
    [Guid("D833F743-CDF4-41A7-834B-28334372C249")]
    [ProgId("KEdCobjeBD.KEdCobje")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class KEdCobje : IKEdCobje, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Appended to the exception type name when a communication or timeout failure is reported,
        /// telling the user that the inactivity time was exceeded and to log in again. Some methods
        /// join the two with two spaces and some with none, so the text either reads
        /// "System.TimeoutException  El tiempo..." or runs together.
        /// </summary>
        String Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// Channel proxy for the remote service. It is null until Set_Appserver runs and is
        /// replaced on every reconnect.
        /// </summary>
        ServiceReference.IKEdCobjeWCF com;

        /// <summary>
        /// Reconnect state: g_host and g_port come from Set_Appserver and g_data_in from the latest
        /// ProgramLogin call, while g_data_out and g_Txterror receive the outputs of the replayed
        /// login.
        /// </summary>
        object g_data_in; object g_data_out; string g_Txterror; string g_host; string g_port;

        public KEdCobje() { }
        
        /// <summary>
        /// Rebuilds the channel from the stored host and port, then replays the stored login data
        /// so the new channel is logged in before a retried call. Only a result of 1 is treated as
        /// failure and thrown with the server's error text. ProgramLogin returns 0 on communication
        /// or timeout failures, so those do not throw here.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_host, g_port);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            { throw new System.Runtime.InteropServices.COMException(g_Txterror); }
        }

        /// <summary>
        /// Host and port are stored before the channel is created, so InicializaServer can later
        /// rebuild the channel against the same address.
        /// </summary>
        public void Set_Appserver(string host, string port)
        {
            g_host = host;
            g_port = port;
            com = new KactusDiscovery.ServiceWrapper<ServiceReference.IKEdCobjeWCF>(host, port).Channel;
        }
        

        #region Eventos del WCF
        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }
        #endregion

        /// <summary>
        /// Sends an update delta to the remote provider. FaultException derives from
        /// CommunicationException, so it has to be caught first; the server's own message is then
        /// reported instead of starting a reconnect.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                object result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                // A null reply is returned as DBNull.Value, so the COM caller receives a database
                // null rather than a null reference.
                if (result == null)
                {
                    return DBNull.Value;
                }
                else 
                {
                    return result;
                }
               
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }

            catch (System.ServiceModel.CommunicationException)
            {
                // Reconnects, logs in again and retries once. An exception from InicializaServer
                // or from the retry is thrown inside this catch block, so the sibling catch
                // clauses do not wrap it and it leaves the method as it is.
                InicializaServer();
                object result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                if (result == null)
                {
                    return DBNull.Value;
                }
                else 
                {
                    return result;
                }
                
            }
            catch (System.TimeoutException et)
            {
                // On a timeout the channel is rebuilt for later calls, but this call is not
                // retried. The caller gets a COMException with the type name and the inactivity
                // message.
                InicializaServer();
                throw new System.Runtime.InteropServices.COMException(et.GetType().FullName + this.Message);
            }
            catch (Exception ex)
            {
                // Any other exception becomes a COMException whose text is the exception type name
                // followed directly by its message.
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Fetches records from the remote provider. The COM inputs are normalised first because
        /// the contract takes a string command and an object[] parameter list.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            if (CommandText == null) { CommandText = ""; }

            // A DBNull Params becomes an empty string, which is wrapped below, so the service
            // receives a one-element array holding "".
            if (Params is DBNull) { Params = ""; }

            object[] o;
            // Arrays are passed through as they are. Any other value, including null, is wrapped
            // in a one-element array; for example, Params = 5 gives { 5 }.
            if (Params is object[] && !(Params is DBNull))
            {
                o = (object[])(Params);
            }
            else
            {
                o = new object[1];
                o[0] = Params;
            }

            try
            {
                object result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref o, ref OwnerData);

                // Params is reset to an empty string, so any parameter values the service writes
                // back into o do not reach the COM caller.
                Params = "";
                return result;
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                object result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref o, ref OwnerData);
                Params = "";
                return result;
            }
            catch (System.TimeoutException)
            {
                // Unlike AS_ApplyUpdates, a timeout here also reconnects and retries once, just as
                // a communication failure does.
                InicializaServer();
                object result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref o, ref OwnerData);
                Params = "";
                return result;
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Sends a data request to the remote provider. Data must be DBNull or an object[]. Any
        /// other type fails the cast before the try block, so that InvalidCastException is not
        /// converted to a COMException.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] o;

            if (!(Data is DBNull))
            {
                o = (object[])(Data);
            }
            else
            {
                // DBNull becomes a one-element array holding an empty string, the same handling
                // that Generic uses.
                o = new object[1];
                o[0] = "";
            }
            try
            {
                return com.AS_DataRequest(ProviderName, o);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // Reconnects and retries once. Timeouts are reported without reconnecting.
                InicializaServer();
                return com.AS_DataRequest(ProviderName, o);
            }
            catch (System.TimeoutException et)
            {
                throw new System.Runtime.InteropServices.COMException(et.GetType().FullName + this.Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// A communication failure leads to one reconnect and retry, while a timeout only produces
        /// a COMException with the inactivity message.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();     
            }
            catch (System.TimeoutException et)
            {
                throw new System.Runtime.InteropServices.COMException(et.GetType().FullName + this.Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// OwnerData is passed by reference on both the first call and the retry, so the caller
        /// sees whatever the call that completed wrote back.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData); 
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.TimeoutException et)
            {
                throw new System.Runtime.InteropServices.COMException(et.GetType().FullName + this.Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Uses the same recovery as AS_GetParams: a reconnect and one retry on a communication
        /// failure, and a report only on a timeout.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.TimeoutException et)
            {
                throw new System.Runtime.InteropServices.COMException(et.GetType().FullName + this.Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Runs a command on the provider with no reconnect on any failure. A communication failure
        /// is reported with the exception's own message rather than the inactivity message.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException es)
            {
                throw new System.Runtime.InteropServices.COMException(es.Message);
            }
            catch (System.TimeoutException et)
            {
                throw new System.Runtime.InteropServices.COMException(et.GetType().FullName + this.Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }
        #region IKEdCobje
        /// <summary>
        /// Logs in on the remote service and returns its result code. InicializaServer treats a
        /// result of 1 as failure.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // Saved before the call so that InicializaServer can replay the same login after a
                // reconnect, even when this attempt fails.
                g_data_in = p_data_in; 

                object[] out_data;

                // p_data_in must be an object[] or null. Any other type raises an
                // InvalidCastException, which the last catch reports as a COMException carrying
                // only its message.
                int result = com.ProgramLogin((object[])p_data_in, out out_data, out p_txtError);

                p_data_out = out_data;

                return result;
            }
            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (CommunicationException ec)
            {
                // Communication and timeout failures are not thrown. The method returns 0, sets
                // the output to a boxed 0 and puts the exception text in the error, so a 0 result
                // alone does not show that the server was reached.
                p_data_out = 0;
                p_txtError = ec.Message;
                
                return 0;
            }
            catch (System.TimeoutException et)
            {
                p_data_out = 0;
                p_txtError = et.Message;
                return 0;
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }

        }


        
        /// <summary>
        /// Runs the service's generic operation. A DBNull input becomes { "" }, and anything else
        /// is cast to object[] before the try block, so a wrong type escapes as an
        /// InvalidCastException. No reconnect is attempted: communication failures and timeouts
        /// both become COMExceptions with the inactivity message.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] o;
            
            if (pDataIN is DBNull)
            {
                o = new object[1];
                o[0] = "";
            }
            else
            {
                o = (object[])(pDataIN);
            }

            try
            {
                object[] pDataOUTs;
                int result = com.Generic(o, out pDataOUTs);
                pDataOUT = pDataOUTs;
                return result;
            }

            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (CommunicationException ec)
            {
                throw new System.Runtime.InteropServices.COMException(ec.GetType().FullName + Message);
            }
            catch (System.TimeoutException et)
            {
                throw new System.Runtime.InteropServices.COMException(et.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
            
        }

        /// <summary>
        /// Returns the server's date and time. Failures are reported, not retried, with two spaces
        /// between the exception type name and the message.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (CommunicationException ec)
            {
                throw new System.Runtime.InteropServices.COMException(ec.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException et)
            {
                throw new System.Runtime.InteropServices.COMException(et.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }

        }


        /// <summary>
        /// Passes the program code to the service. Errors are handled the same way as in
        /// BuscarFechaServidor, with no reconnect.
        /// </summary>
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (CommunicationException ec)
            {
                throw new System.Runtime.InteropServices.COMException(ec.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException et)
            {
                throw new System.Runtime.InteropServices.COMException(et.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }

        }


        /// <summary>
        /// Looks up program paths on the service. The cast of pArrPrograma is inside the try block,
        /// so a non-array input comes back as a COMException whose text names InvalidCastException.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {

                object[] pDataOUTs;
                com.BuscarPathProgramaArreglo((object[])pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out pDataOUTs);
                pDataOUT = pDataOUTs;
                

            }
            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (CommunicationException ec)
            {
                throw new System.Runtime.InteropServices.COMException(ec.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException et)
            {
                throw new System.Runtime.InteropServices.COMException(et.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }

        }


        /// <summary>
        /// Returns the service's integer result. As in BuscarPathProgramaArreglo, a wrong input
        /// type is reported through the generic catch.
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                return com.GenerarRMT((object[])pDataIN);

            }
            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (CommunicationException ec)
            {
                throw new System.Runtime.InteropServices.COMException(ec.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException et)
            {
                throw new System.Runtime.InteropServices.COMException(et.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }

        }


        /// <summary>
        /// Sends the input array to the service and returns nothing. Errors are reported without a
        /// reconnect.
        /// </summary>
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                com.AsignaEmpresa((object[])pDataIN);
            }
            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (CommunicationException ec)
            {
                throw new System.Runtime.InteropServices.COMException(ec.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException et)
            {
                throw new System.Runtime.InteropServices.COMException(et.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
            
        }
        
        /// <summary>
        /// Runs SQL through the service and returns its result code, output rows and error text. On
        /// a communication failure it reconnects and retries once, and as in AS_ApplyUpdates an
        /// exception from that retry is not wrapped. On a timeout it reconnects only for later
        /// calls and reports the inactivity message.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] out_data;

                int result = com.EjecutarSQL((object[])pDataIN, out out_data, out pStError);
                pDataOUT = out_data;
                return result;
            }
            
            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                object[] out_data;

                int result = com.EjecutarSQL((object[])pDataIN, out out_data, out pStError);
                pDataOUT = out_data;
                return result;
            }
            catch (System.TimeoutException et)
            {
                InicializaServer();
                throw new System.Runtime.InteropServices.COMException(et.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
            
        }
        
        #endregion IKEdCobje

        #region IDisposable Members

        /// <summary>
        /// Releases the channel. A faulted channel is aborted because closing a channel in the
        /// Faulted state throws; a channel in any other state is closed normally. Nothing happens
        /// when Set_Appserver never ran.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                if (((System.ServiceModel.IClientChannel)com).State == System.ServiceModel.CommunicationState.Faulted)
                {
                    ((System.ServiceModel.IClientChannel)com).Abort();
                }
                else
                {
                    ((System.ServiceModel.IClientChannel)com).Close();
                }
            }
        }

        #endregion
    }
}
