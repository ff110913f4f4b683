// Stand-in of the application server that KSoCompaBD calls: the real server can't be had, so this
// plain program hosts the contract ServiceReference.IKSoCompaWCF over NetTcpBinding (security
// None) and answers each call from its input and its session. Run: mono KSoCompaWCF.exe ADDRESS
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using KSoCompaBD.ServiceReference;

namespace KSoCompaWCF
{
    public static class Program
    {
        // Hosts the stand-in at the address until the returned host is closed.
        public static ServiceHost Host(string address)
        {
            ServiceHost host = new ServiceHost(typeof(KSoCompaService));
            host.AddServiceEndpoint(typeof(IKSoCompaWCF), new NetTcpBinding(SecurityMode.None), address);
            host.Open();
            return host;
        }

        static void Main(string[] args)
        {
            Host(args[0]);
            Console.WriteLine("KSoCompaWCF listening at " + args[0]);
            Thread.Sleep(Timeout.Infinite);
        }
    }

    // One instance per session: the login and the company belong to the session. Mono's WCF sends
    // a FaultException's own message only with IncludeExceptionDetailInFaults.
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class KSoCompaService : IKSoCompaWCF
    {
        // Milliseconds each reply waits, so that a call can outlast the binding's sendTimeout.
        public static int Delay;

        // Records of each provider, shared by all sessions. An object value can't carry an
        // object[] across Mono's WCF, so lists go out as one string, joined by line breaks.
        static readonly Dictionary<string, List<object>> Providers = new Dictionary<string, List<object>>();

        string user;
        string company;

        // What the call received, followed by the session's user and company.
        object[] Answer(params object[] received)
        {
            Thread.Sleep(Delay);
            if (user == null) throw new FaultException("No hay una sesión iniciada");
            return received.SelectMany(r => r as object[] ?? new[] { r }).Concat(new object[] { user, company }).ToArray();
        }

        static string Text(object[] values)
        {
            return string.Join("|", values);
        }

        List<object> Records(string provider)
        {
            Answer();
            lock (Providers)
            {
                if (!Providers.ContainsKey(provider)) Providers[provider] = new List<object>();
                return Providers[provider];
            }
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Thread.Sleep(Delay);
            pDataOUT = null;
            if (string.IsNullOrEmpty(pDataIN[0] as string) || string.IsNullOrEmpty(pDataIN[3] as string))
            {
                pStError = "Usuario o clave vacíos";
                return 1;
            }
            user = (string)pDataIN[0];
            company = Convert.ToString(pDataIN[1]);
            pDataOUT = new object[] { user, "U", pDataIN[5] };
            pStError = "";
            return 0;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            List<object> records = Records(ProviderName);
            lock (Providers) records.Add(Delta);
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            List<object> records = Records(ProviderName);
            lock (Providers)
            {
                List<object> taken = Count == -1 ? records.ToList() : records.Take(Count).ToList();
                RecsOut = taken.Count;
                return string.Join("\n", taken);
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            List<object> records = Records(ProviderName);
            lock (Providers) return records[Convert.ToInt32(Row)];
        }

        public object AS_GetProviderNames()
        {
            Answer();
            lock (Providers) return string.Join("\n", Providers.Keys);
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            return Text(Answer(ProviderName, Data));
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            return Text(Answer(ProviderName, OwnerData));
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Params = Text(Answer(ProviderName, CommandText, Params));
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            pDataOUT = Answer(pDataIN);
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Thread.Sleep(Delay);
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Answer();
            user = null;
            company = null;
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            pDataOUT = Answer(pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
        }

        public int GenerarRMT(object[] pDataIN)
        {
            return Answer(pDataIN).Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Answer();
            company = Convert.ToString(pDataIN[0]);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            pDataOUT = Answer(pDataIN);
            pStError = "";
            return 0;
        }

        public int EnviaCorreo(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            pDataOut = Answer(pDataIn);
            pStError = "";
            return 0;
        }
    }
}
