using System;
using System.ServiceModel;
using System.Runtime.InteropServices;
using KactusDiscovery;

namespace KSoCompaBD
{
    #region IKSoCompa
    [ComVisible(true)]
    [Guid("CD5FF2A9-DC6F-409A-A41D-4B2C88559205")]
    public interface IKSoCompa
    {
        void Set_Appserver(string valueA, string valueB);

        // PARA LOGIN
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);

        // PARA GENERICOS
        int Generic(object pDataIN, out object pDataOUT);

        // PARA FECHA DEL SERVIDOR
        DateTime BuscarFechaServidor();

        // ACTUALIZAR SALIDAS
        void ActualizarSalidas(string pStCodProg);

        // BUSCAR EL PATH DEL PROGRAMA
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);

        // GENERAR EN RMT
        int GenerarRMT(object pDataIN);

        void AsignaEmpresa(object pDataIN);
        
        // EJECUTAR INSTRUCCIONES SQL
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);

        // ENVIA CORREO
        int EnviaCorreo(object pDataIn, out object pDataOut, out string pStError);

    }
    #endregion

    #region KSoCompa
    /// <summary>
    /// This class is exposed to COM as a dual interface. It forwards the IKSoCompa methods and the
    /// Midas.IAppServer methods to one session-based WCF channel. Session state on the server is
    /// lost whenever the channel is rebuilt.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ProgId("KSoCompaBD.KSoCompa")]
    [Guid("4B0E5EA2-7AE8-4BCD-BF3E-7CE785068CB5")]
    public class KSoCompa : IKSoCompa, Midas.IAppServer, IDisposable
    {
        // PARA IDENTIFICAR EL TIMEOUT
        private string TimeoutMessage = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        #region Variables creadas.
            private ServiceReference.IKSoCompaWCF com;
            private object g_data_in;
            private object g_data_out;
            private string g_Txterror;
            private string g_valueA;
            private string g_valueB;
        #endregion // VARIABLES CREADAS.

        public KSoCompa()
        {
        }

        // Inicializa Appserver para que pueda acceder al Servidor COM +
        private void InicializaServer()
        {
            // This reconnect depends on Set_Appserver and ProgramLogin having already succeeded
            // once, because it replays the stored g_valueA, g_valueB and g_data_in. If neither has
            // been called, it rebuilds the channel from null values and logs in with null data.
            Set_Appserver(g_valueA, g_valueB);
            // A return value of 1 from ProgramLogin is treated as a failed login and turned into a
            // COMException that carries the server's error text, or the text of the
            // CommunicationException or TimeoutException that ended the login.
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new COMException(g_Txterror);
            }
        }

        // <summary>
        // PARA ESTABLECER EL APPSERVER
        // </summary>
        // <param name="valueA">IDENTIFICADOR DE BASE DE DATOS</param>
        // <param name="valueB">IDENTIFICADOR DE COD_PROG</param>
        public void Set_Appserver(string valueA, string valueB)
        {
            g_valueA = valueA;
            g_valueB = valueB;
            // Every call to Set_Appserver replaces the channel with a new one built from these two
            // values, and the earlier channel is aborted here. Because the values are kept in
            // g_valueA and g_valueB, InicializaServer can rebuild the same endpoint after a
            // communication failure.
            if (com != null) ((ICommunicationObject)com).Abort();
            com = new ServiceWrapper<ServiceReference.IKSoCompaWCF>(valueA, valueB).Channel;
            ((ICommunicationObject)com).Faulted += OnChannelFaulted;
        }

        
        private void OnChannelFaulted(object sender, EventArgs e)
        {
            
        }

        #region Appserver

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                object result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result from the service is returned as DBNull.Value.
                if (result == null) return DBNull.Value;
                return result;
            }
            catch (FaultException ex)
            {
                //for faults
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                //for communication errors
                InicializaServer();
                // The ApplyUpdates request is not sent again after the reconnect: it may have
                // reached the server before the connection failed, and the same delta would be
                // applied twice. The caller is told, as after a timeout.
                throw new COMException(ex.GetType().FullName + TimeoutMessage);
            }
            catch (TimeoutException tex)
            {
                //when the operation timeout expires
                InicializaServer();
                throw new COMException(tex.GetType().FullName + TimeoutMessage);
            }
            catch (Exception ex)
            {
                // The catch-all handler joins the exception type name and its message with no
                // separator, for example "System.InvalidCastException" followed directly by the
                // message text.
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            // A null CommandText is sent as an empty string, and a DBNull Params is replaced with
            // an empty string. This means the array is never built around a DBNull.
            if (CommandText == null) { CommandText = ""; }
            if (Params is DBNull) { Params = ""; }
            object[] para;
            // The service contract expects object[] for Params. Any value that is not an array,
            // including the empty string set above, is wrapped into a one-element array, so ""
            // becomes { "" }.
            if (!(Params is DBNull) && Params is object[])
            {
                para = (object[])Params;
            }
            else
            {
                para = new object[1];
                para[0] = Params;
            }


            try
            {
                object result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref para, ref OwnerData);
                // After the call, the caller's Params is always reset to an empty string. The
                // service's output for Params stays in the local para and is never copied back to
                // the caller.
                Params = "";
                return result;
            }
            catch (FaultException ex)
            {
                //for faults
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                //for communication errors
                InicializaServer();
                object result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref para, ref OwnerData);
                Params = "";
                return result;
            }
            catch (TimeoutException)
            {
                //when the operation timeout expires
                InicializaServer();
                object result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref para, ref OwnerData);
                Params = "";
                return result;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] para;
            // Any value that is not DBNull must already be an object[], otherwise the cast throws
            // InvalidCastException. That exception is not caught here because it happens before
            // the try block. DBNull is sent as { "" }.
            if (!(Data is DBNull))
            {
                para = (object[])Data;
            }
            else
            {
                para = new object[1];
                para[0] = "";
            }
            try
            {
                return com.AS_DataRequest(ProviderName, para);
            }
            catch (FaultException ex)
            {
                //for faults
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                //for communication errors
                InicializaServer();
                // A communication failure leads to one reconnect followed by one retry. A timeout
                // does not retry; it reports the inactivity message instead.
                return com.AS_DataRequest(ProviderName, para);
            }
            catch (TimeoutException tex)
            {
                //when the operation timeout expires
                throw new COMException(tex.GetType().FullName + TimeoutMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException ex)
            {
                //for faults
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                //for communication errors
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException tex)
            {
                //when the operation timeout expires
                throw new COMException(tex.GetType().FullName + TimeoutMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException ex)
            {
                //for faults
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                //for communication errors
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException tex)
            {
                //when the operation timeout expires
                throw new COMException(tex.GetType().FullName + TimeoutMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {            
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException ex)
            {
                //for faults
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                //for communication errors
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException tex)
            {
                //when the operation timeout expires
                throw new COMException(tex.GetType().FullName + TimeoutMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                // AS_Execute never reconnects. Both communication errors and timeouts are passed
                // back to the caller as a COMException.
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException ex)
            {
                //for faults
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                //for communication errors
                throw new COMException(ex.Message);
            }
            catch (TimeoutException tex)
            {
                //when the operation timeout expires
                throw new COMException(tex.GetType().FullName + TimeoutMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        #endregion
        #region Function Métodos Generales
        // <summary>
        // PARA EJECTUTAR LOGIN DEL PROGRAMA   
        // </summary>
        // <param name="p_data_in">COD_USUA, COD_CIA, COD_PROG, PWD_USUA, TXT_APLI, SGN_MAQU, IIS</param>
        // <param name="p_data_out">COD_USUA, TIP_USUA, SGN_MAQU</param>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // The login input is saved before the call, even if the call then fails, so that
                // InicializaServer can log in again with the same credentials after a reconnect.
                g_data_in = p_data_in;
                object[] para = (object[])p_data_in;
                object[] para_result;
                int para_int = com.ProgramLogin(para, out para_result, out p_txtError);
                p_data_out = para_result;
                
                return para_int;
            }
            catch (FaultException ex)
            {
                //for faults
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // A communication or timeout failure during login is reported through the return
                // value 1 of a failed login and p_txtError, not as an exception. p_data_out is set
                // to the integer 0 and not to an array.
                p_data_out = 0;
                p_txtError = ex.Message;
                return 1;
            }
            catch (TimeoutException tex)
            {
                p_data_out = 0;
                p_txtError = tex.Message;
                return 1;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.Message);
            }
        }

        // <summary>
        // PARA GENERICOS   
        // </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] para;
            // The same rule as AS_DataRequest applies: a non-DBNull input must be an object[], and
            // a cast failure is thrown outside the try block. Generic does not reconnect; channel
            // errors are reported with the inactivity message.
            if (!(pDataIN is DBNull))
            {
                para = (object[])pDataIN;
            }
            else
            {
                para = new object[1];
                para[0] = "";
            }

            try
            {
                object[] para_result;
                int para_int = com.Generic(para, out para_result);
                pDataOUT = para_result;

                return para_int;
            }
            catch (FaultException ex)
            {
                //for faults
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + TimeoutMessage);
            }
            catch (TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + TimeoutMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        // ACTUALIZAR FECHA DEL SERVIDOR
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException ex)
            {
                //for faults
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // This method does not reconnect, so after a connection drop it keeps failing
                // until a call that does reconnect, or Set_Appserver, replaces the channel.
                throw new COMException(ex.GetType().FullName + "  " + TimeoutMessage);
            }
            catch (TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + "  " + TimeoutMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        // ACTUALIZAR SALIDAS
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException ex)
            {
                //for faults
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + TimeoutMessage);
            }
            catch (TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + "  " + TimeoutMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        
        // BUSCAR EL PATH DEL PROGRAMA
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] para = (object[])pArrPrograma;
                object[] para_result;
                com.BuscarPathProgramaArreglo(para, pStParams, pStTipUsua, pStCodUsua, out para_result);
                pDataOUT = para_result;
            }
            catch (FaultException ex)
            {
                //for faults
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + TimeoutMessage);
            }
            catch (TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + "  " + TimeoutMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        
        // GENERAR EN RMT
        public int GenerarRMT(object pDataIN)
        {            
            try
            {
                object[] para = (object[])pDataIN;
                return com.GenerarRMT(para);
            }
            catch (FaultException ex)
            {
                //for faults
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + TimeoutMessage);
            }
            catch (TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + "  " + TimeoutMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] para = (object[])pDataIN;
                com.AsignaEmpresa(para);
            }
            catch (FaultException ex)
            {
                //for faults
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + TimeoutMessage);
            }
            catch (TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + "  " + TimeoutMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }        
        
        // ENVIA CORREO
        public int EnviaCorreo(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                object[] para = (object[])pDataIn;
                object[] para_result;
                int para_int = com.EnviaCorreo(para, out para_result, out pStError);
                pDataOut = para_result;

                return para_int;
            }
            catch (FaultException ex)
            {
                //for faults
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + TimeoutMessage);
            }
            catch (TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + "  " + TimeoutMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        #endregion

        #region Método Ejecuta SQL
        // <summary>
        // METODOS PARA EJECUTAR INSTRUCCIONES SQL
        // </summary>
        // <param name="pDataIN">pCantReg: número de registros que se va a solicitar para traer todos pCantReg-1; pEjecuta: SELECT ó EXECUTE ó DV_MAX_REGISTROS; pIns: Sentencia que se va a ejecutar/p>
        // <param name="pDataOUT">Devuelve Recordset ó parámetros de salida</param>
        // <returns>Devuelve: 0 si la instrucción fué exitosa, 1 si generó error, 2 si se ejecutó un UPDATE/ DELETE/ INSERT tu no se verificó el número de filas</returns>
        // <pStError>Mensaje de error</param>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            object[] para = null;

            try
            {
                // para is declared outside the try block so that the retry in the catch blocks can
                // reuse the converted array. If the cast itself fails, the general handler catches
                // it and para stays null.
                para = (object[])pDataIN;
                object[] para_result;
                int para_int = com.EjecutarSQL(para, out para_result, out pStError);
                pDataOUT = para_result;

                return para_int;
            }
            catch (FaultException ex)
            {
                //for faults
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                //for communication errors                  
                InicializaServer();
                // Only a SELECT is sent again: any other instruction may have run on the server
                // before the connection failed.
                if (!(para.Length > 1 && "SELECT".Equals(para[1]))) throw new COMException(ex.GetType().FullName + "  " + TimeoutMessage);
                object[] para_result;
                int para_int = com.EjecutarSQL(para, out para_result, out pStError);
                pDataOUT = para_result;

                return para_int;
            }
            catch (TimeoutException tex)
            {
                //when the operation timeout expires
                InicializaServer();
                if (!(para.Length > 1 && "SELECT".Equals(para[1]))) throw new COMException(tex.GetType().FullName + "  " + TimeoutMessage);
                object[] para_result;
                int para_int = com.EjecutarSQL(para, out para_result, out pStError);
                pDataOUT = para_result;

                return para_int;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        #endregion
        

        public void Dispose()
        {
            if (com != null)
            {
                // A faulted WCF channel cannot be closed gracefully, because Close would throw. It
                // has to be aborted instead.
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                {
                    ((IClientChannel)com).Abort();
                }
                else
                {
                    ((IClientChannel)com).Close();
                }
            }
        }
    }
    #endregion        
}
