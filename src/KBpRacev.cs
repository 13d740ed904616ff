/*
 * Exposes a COM class, created by ProgId, that serves both IKBpRacev and the Midas.IAppServer
 * members by passing each call to a session WCF channel of type IKBpRacevWCF. Set_Appserver must
 * run first because it builds that channel; until then com is null and every forwarding method
 * fails. Set_Appserver and ProgramLogin save their inputs in fields, and InicializaServer replays
 * them to rebuild the channel and log in again. AS_ApplyUpdates, AS_GetRecords and EjecutarSQL
 * reconnect and retry once on a communication failure or a timeout; AS_DataRequest,
 * AS_GetProviderNames, AS_GetParams and AS_RowRequest retry only on a communication failure; the
 * other methods turn each failure into a COMException.
 */
using System;
using System.ServiceModel;

namespace KBpRacevBD
{
    using System.Runtime.InteropServices;
    using KactusDiscovery;
    using KBpRacevBD.ServiceReference;

     [
    Guid("C8ACA6B4-35D3-4FCC-B6D4-1618F2F75E19"),
    ClassInterface(ClassInterfaceType.AutoDual),
    ComVisible(true),
    ProgId("KBpRacevBD.KBpRacev")
    ]
    public class KBpRacev : IKBpRacev, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Client channel that every forwarding method calls; null until Set_Appserver runs, and
        /// replaced each time Set_Appserver or InicializaServer runs.
        /// </summary>
        private IKBpRacevWCF com;
        /// <summary>
        /// Text sent to COM after the exception type name when a method reports a timeout or
        /// communication failure instead of retrying; it tells the user that the inactivity time
        /// was exceeded and asks them to log in again.
        /// </summary>
        private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        //*****************Variables globales*************
        object g_data_in;
        /// <summary>
        /// These two receive the output and error text of the repeated login in InicializaServer,
        /// which is the only place they are used.
        /// </summary>
        object g_data_out;
        string g_Txterror;
        /// <summary>
        /// Last endpoint values given to Set_Appserver, kept so InicializaServer can rebuild the
        /// channel with the same arguments.
        /// </summary>
        string g_valueA;
        string g_valueB;
        //*****************Variables globales*************
       
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
       {
             // A null result from the service becomes DBNull.Value, so the COM caller receives a
             // null variant rather than an empty reference.
             object ovariable;
             object temp;
            try
            {
                ovariable = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
               
                if (ovariable == null)
                {
                    return DBNull.Value;
                }
                return ovariable ;
            }
            catch (FaultException e)
            {
                // This handler must stay ahead of the CommunicationException one because
                // FaultException derives from it; an error reported by the service is passed to
                // COM and not retried.
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                // Reconnects and logs in again, then repeats the call once. The retry runs outside
                // the try, so if it fails, its exception reaches the caller unconverted.
                // ErrorCount and OwnerData then come from the retry.
                InicializaServer();
                temp = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (temp == null)
                {
                    return DBNull.Value;
                }
                return temp;
            }
            catch (System.TimeoutException e)
            {
                InicializaServer();
                temp = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (temp == null)
                {
                    return DBNull.Value;
                }
                return temp;

            }
             catch (Exception e)
            {
                // Any other failure, such as a NullReferenceException when Set_Appserver has not
                // run, reaches COM with its type name placed before the message.
                throw new COMException(e.GetType().FullName + e.Message);
            }
            finally
            { }
       }

        /// <summary>
        /// Normalizes the COM arguments into the array form that the WCF contract needs before
        /// fetching records.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            object[] parametros;
            object ovariable;
            object temp;

            // A null CommandText is sent as an empty string.
            if (CommandText == null)
            {
                CommandText = "";
            }
            // A DBNull Params becomes an empty string, and the next step wraps that into the
            // one-element array {""}.
            if (Params is DBNull)
            {
                Params = "";
            }
            
            // An array is sent as is, and any single value is wrapped, so Params = 5 becomes {5}.
            if ((Params is object[]) && !(Params is DBNull) )
            {
                parametros = ((object[])Params);
            }
            else
            {
                parametros = new object[1];
                parametros[0] = Params;
            }


            try
            {
                ovariable =  com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref parametros, ref OwnerData);
                // Params is reset to an empty string on every successful path, so the array the
                // service returns through ref parametros is not passed back to the COM caller.
                Params = "";
                return ovariable;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                // Reconnects and retries once, and a timeout below takes the same path; a failure
                // of the retry is not caught here.
                InicializaServer();
                temp = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref parametros, ref OwnerData);
                Params = "";
                
                return temp;
            }
            catch (System.TimeoutException e)
            {
                InicializaServer();
                temp =  com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref parametros, ref OwnerData);
                Params = "";
                return temp ;
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
            finally
            { }
        }

        /// <summary>
        /// DBNull Data is wrapped into {""}. Any other Data must be an object array, and because
        /// the cast runs before the try, a value of another type throws InvalidCastException
        /// without conversion.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] parametros;
            if (!(Data is DBNull))
            {
                parametros = ((object[])Data);
            }
            else
            {
                parametros = new object[1];
                parametros[0] = "";
            }


            try
            {
                return com.AS_DataRequest(ProviderName, parametros);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                // Reconnects and retries once after a communication failure.
                InicializaServer();
                return com.AS_DataRequest(ProviderName, parametros);
            }
            catch (System.TimeoutException e)
            {
                // A timeout here is not retried; the caller gets the inactivity message after the
                // exception type name.
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
            finally
            { }
        }

        /// <summary>
        /// Lists the service's providers. A communication failure triggers one reconnect and retry,
        /// and a timeout is reported.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
            finally
            { }
        }

        /// <summary>
        /// Fetches provider parameters, with one reconnect and retry on a communication failure and
        /// a reported timeout.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
               return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
            finally
            { }
        }

        /// <summary>
        /// Sends a row request, with the same single retry on a communication failure and a
        /// reported timeout.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
                try
                {
                    return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
                }
                catch (FaultException e)
                {
                    throw new COMException(e.Message);
                }
                catch (CommunicationException e)
                {
                    InicializaServer();
                    return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
                }
                catch (System.TimeoutException e)
                {
                    throw new COMException(e.GetType().FullName + Message);
                }
                catch (Exception e)
                {
                    throw new COMException(e.GetType().FullName + e.Message);
                }
                finally
                { }       
        }

        /// <summary>
        /// Runs a provider command with no retry. A communication failure passes its own message,
        /// and a timeout passes the inactivity message.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
            finally
            { }
        }

        /// <summary>
        /// Communication failures and timeouts do not throw here. They return 1 with the exception
        /// message in p_txtError, as a refused login does, and InicializaServer checks this return code.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            object[] oResult;
            int oTemp;
            try
           {
                // Saved before the call so InicializaServer can repeat this login, even if this
                // attempt fails.
                g_data_in = p_data_in;
                // A non-null p_data_in that is not an object array throws InvalidCastException,
                // which leaves as a COMException carrying only its message.
                object[] parametros = (object[])p_data_in;
                oTemp = com.ProgramLogin(parametros, out oResult,out p_txtError );
                p_data_out = oResult;
                return oTemp;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // In both recoverable failure cases the output becomes a boxed 0 rather than an
                // array.
                p_data_out = 0;
                p_txtError = ex.Message;
                return 1;
            }
            catch (System.TimeoutException ex) 
            {
                p_data_out = 0;
                p_txtError = ex.Message;
                return 1;
            }
           catch (Exception ex)
           {
               throw new COMException(ex.Message);
           }
            finally
            { }
        }

        /// <summary>
        /// DBNull input is sent as {""}; other input must be an object array, and that cast runs
        /// before the try. Communication failures and timeouts are reported with the inactivity
        /// message and not retried.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] parametros;
            if (pDataIN is DBNull)
            {
                parametros = new object[1];
                parametros[0] = "";
            }
            else
            {
                parametros = (object[])pDataIN;
            }
            try
            {
                object[] oResult;
                int oTemp = com.Generic(parametros, out oResult);
                pDataOUT = oResult;
                return oTemp;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
               throw new COMException(ex.GetType().FullName + Message);
            }
            catch (System.TimeoutException ex) 
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
            finally
            { }
        }

        /// <summary>
        /// Returns the server's date and time. Error texts from here on put two spaces between the
        /// exception type name and the message, and no failure is retried.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
              throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException ex) 
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);  
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
           finally
            { }
        }

        /// <summary>
        /// Sends a program code to the service. Failures are reported and never retried.
        /// </summary>
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException ex) 
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);   
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
            finally
            { }
        }

        /// <summary>
        /// The array cast sits inside the try, so a non-array pArrPrograma reaches COM as a
        /// COMException that names InvalidCastException.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] parametros = (object[])pArrPrograma;
                object[] oResult;
                com.BuscarPathProgramaArreglo(parametros, pStParams, pStTipUsua, pStCodUsua, out oResult);
                pDataOUT = oResult;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
               throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException ex) 
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);   
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message );
            }
            finally
            { }
        }

        /// <summary>
        /// Converts its input the same way as BuscarPathProgramaArreglo and returns the service's
        /// integer result as is.
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] parametros = (object[])pDataIN;
                return com.GenerarRMT(parametros);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);  
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " +  ex.Message);
            }
            finally
            { }
        }

        /// <summary>
        /// Sends the array to the service, which returns no result. Failures are reported and not
        /// retried.
        /// </summary>
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] parametros = (object[])pDataIN;
                com.AsignaEmpresa(parametros);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
               throw new COMException(ex.GetType().FullName + "  " + Message);   
            }
            catch (System.TimeoutException ex) 
            {
               throw new COMException(ex.GetType().FullName + "  " + Message);     
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
            finally
            { }

            
        }

        /// <summary>
        /// Runs SQL on the service and returns its status code, with rows and error text passed
        /// back through the out parameters.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            object[] parametros;
            int oTemp;
            object[] oResult;
            try
            {
                parametros = (object[])pDataIN;
                oTemp = com.EjecutarSQL(parametros, out oResult,out pStError);
                pDataOUT = oResult;
                return oTemp;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            { 
                // Reconnects and repeats the whole call once, recasting the input; a timeout below
                // does the same. pDataOUT and pStError then come from the retry, and a failure of
                // the retry is not caught here.
                InicializaServer();
                parametros = (object[])pDataIN;
                oTemp = com.EjecutarSQL(parametros, out oResult, out pStError);
                pDataOUT = oResult;
                return oTemp;
            }
            catch (System.TimeoutException ex) 
            {
                InicializaServer();
                parametros = (object[])pDataIN;
                oTemp = com.EjecutarSQL(parametros, out oResult, out pStError);
                pDataOUT = oResult;
                return oTemp;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message );
            }
            finally
            { }
        }

        /// <summary>
        /// COM creation through the ProgId needs a public parameterless constructor. It opens no
        /// channel, so Set_Appserver must be called next.
        /// </summary>
        public KBpRacev()
        {
            
        }

        //**********Inicializa el Appserver****************
        void InicializaServer()
        {
            // Rebuilds the channel with the saved endpoint values, then repeats the saved login. A
            // return of 1, whether from a refused login, a communication failure or a timeout,
            // ends the caller's retry with a COMException that carries the login's error text.
            Set_Appserver(g_valueA, g_valueB);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new COMException(g_Txterror);  
            }
        }
        //***********Inicializar Appserver***********************

        public void Set_Appserver(string valueA, string valueB)
        {
            // The values are stored before the channel is built so that a later InicializaServer
            // reuses the same endpoint.
            g_valueA = valueA;
            g_valueB = valueB;
            // Creates a fresh channel every time. The channel it replaces is aborted, because after
            // a connection failure it may be faulted and could not be closed.
            if (com != null)
            {
                ((IClientChannel)com).Abort();
            }
            // The wrapper receives both values and supplies the typed channel that com holds.
            com = new ServiceWrapper<IKBpRacevWCF>(valueA, valueB).Channel;
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }



        /// <summary>
        /// Does nothing when no channel was ever built. Close on a faulted channel throws, so a
        /// faulted channel is aborted instead.
        /// </summary>
        public void Dispose()
        {
            if (this.com != null)
            {
                if (((IClientChannel)this.com).State == CommunicationState.Faulted)
                {
                    ((IClientChannel)this.com).Abort();
                }
                else
                {
                    ((IClientChannel)this.com).Close();
                }

            }
        }

        

    }
}
