/*
 * Exposes a COM-visible object that passes data-provider calls and a set of generic operations to
 * a session-based WCF service through the channel held in com. Set_Appserver builds that channel
 * from two values it stores, and ProgramLogin sends login data that is also stored. When any AS_
 * method except AS_Execute hits a communication failure, it calls InicializaServer to rebuild the
 * channel, log in again with the stored values, and retry the call once. Most other failures are
 * rethrown as COMException, so COM callers usually see a single error type. Dispose closes the
 * channel, or aborts it if it has faulted.
 */
using System;
using System.Runtime.InteropServices;

namespace KGdPemveBD
{
    /// <summary>
    /// The class is COM-visible with an AutoDual class interface, so COM clients can reach every
    /// public method, including the AS_ methods that IKGdPemve does not declare. Set_Appserver must
    /// run before any other call, because com stays null until then. A call made earlier fails with
    /// a NullReferenceException, which the general catch blocks wrap as a COMException.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("30359890-9AC5-4455-BBCA-E8BEA4547902")]
    [ProgId("KGdPemveBD.KGdPemve")]
    public class KGdPemve : IKGdPemve, Midas.IAppServer, IDisposable 
    {
        /// <summary>
        /// Este mensaje se debe de enviar cuando se controla la inactividad con el objeto que llame directamente al que es objeto de estudio.
        /// Para que la pantalla le pregunte que si desea volver a abrir el programa. Cuando se da si desea volver a abrir el programa 
        /// Sencillamente vuelve a reanudarse la comunicacion, pero para esto el usuario debe de volver a loguearse.
        /// </summary> 
       
        private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// This is the service proxy. Set_Appserver replaces it each time it runs, and every
        /// forwarding method and Dispose use it.
        /// </summary>
        ServiceReference.IKGdPemveWCF com= null;
        /// <summary>
        /// ProgramLogin fills g_data_in with the caller's login data so that InicializaServer can
        /// send it again after a reconnect. g_data_out receives the login output produced during
        /// that reconnect.
        /// </summary>
        object g_data_in = null, g_data_out = null;
        /// <summary>
        /// Set_Appserver stores the two connection values here so that InicializaServer can rebuild
        /// the channel without asking the caller for them.
        /// </summary>
        string g_Txterror = null, g_valueA = null, g_valueB = null ;
        public KGdPemve()
        {  }

       
            /// <summary>
            /// This rebuilds the channel and logs in again using only stored state, so
            /// Set_Appserver and ProgramLogin must each have run once before. ProgramLogin returns
            /// 0 on success, and any other result becomes a COMException carrying the service's
            /// error text. If ProgramLogin times out, it returns -1 with the timeout message, and
            /// that message becomes the COMException text.
            /// </summary>
            private void InicializaServer()
            {
                // A new channel is needed here because a WCF channel that failed with a
                // communication error cannot be reused.
                Set_Appserver(g_valueA, g_valueB);
                if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) != 0)
                { throw new COMException(g_Txterror); }
            }
   
        /// <summary>
        /// Every call creates a new proxy and overwrites com. Any previous channel is not closed
        /// here.
        /// </summary>
        public void Set_Appserver(string valueA, string valueB)
        {
            g_valueA = valueA;
            g_valueB = valueB;
            com = new KactusDiscovery.ServiceWrapper<ServiceReference.IKGdPemveWCF>(valueA, valueB).Channel;

        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }
         /// <summary>
         /// The WCF catch clauses must keep this order. FaultException derives from
         /// CommunicationException, so if the CommunicationException clause came first, service
         /// faults would trigger a reconnect instead of being reported. An exception thrown inside
         /// a catch block, such as a failure during the retry, is not caught by the sibling clauses
         /// and escapes unwrapped.
         /// </summary>
         public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            object retorno;
            try
            {
                retorno = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result is replaced by DBNull.Value, which COM interop marshals as a null
                // variant instead of an empty one.
                return retorno == null ? DBNull.Value : retorno;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // This is one reconnect and one retry. If the second call also fails, that
                // exception reaches the caller as it was thrown.
                InicializaServer();
                retorno = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return retorno == null ? DBNull.Value : retorno;
            }
            catch (TimeoutException ex)
            {

                // For example, a timeout produces "System.TimeoutException" followed by two spaces
                // and Message.
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// COM callers may pass DBNull, a single value or an array for Params. The service contract
        /// needs an object[], so the value is normalized before the call.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            // A null CommandText is sent as an empty string.
            if (CommandText == null) CommandText = "";
            // DBNull becomes an empty string first, so the else branch below wraps it as the array
            // { "" }.
            if (Params is DBNull) Params = "";
            object[] arrParams;
            if ((Params is Object[]) && (!(Params is DBNull)))
            {
                arrParams = (object[])Params;
            }
            else
            {
                // A single non-array value v is sent as the one-element array { v }.
                arrParams = new object[1];
                arrParams[0] = Params;
            }
            object retorno;
            try
            {
                retorno = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref arrParams, ref  OwnerData);
                // After a successful call, the caller's Params is always set to an empty string.
                Params = "";
                return retorno;
            }
            catch (System.ServiceModel.FaultException ex)
            {

                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                retorno = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref arrParams, ref  OwnerData);
                Params = "";
                return retorno;
            }
            catch (TimeoutException ex)
            {

                // There is no separator here, so the text reads "System.TimeoutException" followed
                // directly by Message.
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }

        }

        /// <summary>
        /// Data must be DBNull or an object[]. Any other type makes the cast throw
        /// InvalidCastException. That exception is raised before the try block, so it reaches the
        /// caller unwrapped.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] Dat;
            if (!(Data is DBNull))
            {
                Dat = (object[])Data;
            }
            else
            {
                // DBNull is sent as the one-element array { "" }.
                Dat = new object[1];
                Dat[0] = "";
            }

            try
            {
                return com.AS_DataRequest(ProviderName, Dat);
            }
            catch (System.ServiceModel.FaultException ex)
            {

                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, Dat);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// This uses the same reconnect-and-retry pattern as AS_ApplyUpdates, but returns the
        /// service result unchanged, including null.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (System.ServiceModel.FaultException ex)
            {

                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }

        }

        /// <summary>
        /// OwnerData passes through by reference, so changes the service makes to it reach the COM
        /// caller.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ex)
            {

                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }

        }

        /// <summary>
        /// Row goes to the service untouched. Unlike Data in AS_DataRequest, it is not converted to
        /// an array.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ex)
            {

                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// This method has no reconnect-and-retry path. A communication failure is reported
        /// immediately as a COMException containing the WCF message.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {

            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ex)
            {

                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }

        }

        /********************************FUNCIONES GENERICAS************************/

        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            int retorno;
            try
            {
                // The login data is stored before the call, so a later reconnect reuses it even if
                // this login fails.
                g_data_in = p_data_in;
               object[] data_out;

                // If p_data_in is not an object[], the cast throws InvalidCastException. The final
                // catch turns that into a COMException.
                retorno = com.ProgramLogin((object[])p_data_in, out data_out, out p_txtError);
                p_data_out = data_out;

                return retorno;
            }
            catch (System.ServiceModel.FaultException ex)
            {

                throw new COMException(ex.Message);
            }

            catch (System.ServiceModel.CommunicationException ex)
            {
                // Both branches throw the same COMException with the WCF message, whatever state
                // the channel is in.
                if (((System.ServiceModel.IClientChannel)com).State != System.ServiceModel.CommunicationState.Opened)
                    throw new COMException(ex.Message);
                else
                {
                    throw new COMException(ex.Message);
                }
            }
            catch (TimeoutException ex)
            {
                // A timeout is the one failure reported through the return value rather than an
                // exception. The method returns -1, p_data_out is set to 0, and the message goes
                // in p_txtError.
                p_data_out = 0;
                p_txtError = ex.Message;
                return -1;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.Message);
            }
        }

        /// <summary>
        /// DBNull is sent as { "" }. Anything else must be an object[], and that cast happens
        /// outside the try block.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] Dat;
            if (pDataIN is DBNull)
            {
                Dat = new object[1];
                Dat[0] = "";
            }
            else
                Dat = (object[])pDataIN;

            try
            {
                object[] data_out;
                int retorno = com.Generic(Dat, out data_out);
                pDataOUT = data_out;
                return retorno;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }

            catch (System.ServiceModel.CommunicationException ex)
            {
                // Communication failures are reported as the inactivity message, not the WCF text,
                // and no reconnect is attempted.
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// This returns the DateTime produced by the service. Every failure becomes a COMException,
        /// with two spaces between the exception type name and the text.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }

            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// The program code is passed to the service as is. Communication failures and timeouts
        /// both report Message.
        /// </summary>
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }

            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Esta función retorna los programas hijos de un programa.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] Data_Out;
                // The out array from the service is handed back to the COM caller as an object.
                com.BuscarPathProgramaArreglo((object[])pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out Data_Out);
                pDataOUT = Data_Out;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }

            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// pDataIN must be an object[]. Otherwise the cast failure is caught by the final clause
        /// and reported with its type name.
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                return com.GenerarRMT((object[])pDataIN);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }

            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Esta funcion tiene como fin decirle al que cual es la empresa a la que se va a conectar. Es la BD por defecto.      
        /// </summary>
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                // The service receives the caller's array with no normalization, so DBNull is not
                // accepted here, unlike in Generic.
                com.AsignaEmpresa((object[])pDataIN);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }

            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// The service's status code and error text reach the caller unchanged. Exceptions are
        /// raised only when the WCF call itself fails.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] data_out;

                int retorno = com.EjecutarSQL((object[])pDataIN, out data_out, out pStError);
                pDataOUT = data_out;

                return retorno;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }

            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

    #region Miembros de IDisposable

        /// <summary>
        /// The cast requires com to implement IClientChannel. Disposing before Set_Appserver does
        /// nothing.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {                
                 // Close on a faulted WCF channel throws, so a faulted channel is aborted instead.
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


    /// <summary>
    /// This is the COM interface for the connection, login and generic operations. The AS_ methods
    /// are reachable only through the class interface and the other implemented interface.
    /// </summary>
    [ComVisible(true)]
    [Guid("47FC295D-6CB2-4F6B-A89A-EDC056DF18E0")]
    public interface IKGdPemve
    {
        #region Miembros de IsKactusClass

        void Set_Appserver(string valueA, string valueB);

        #endregion
        /// <summary>
        /// InicializaServer treats a return value of 0 as success and any other value as failure.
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
