// Stand-in for the Kactus application server, the host program that serves
// IKGdPemveWCF to KGdPemve. Each answer is built from the call's arguments or
// from what earlier calls stored; it prints one line for each call it gets.
// Usage: mono AppServer.exe host:port service   (stops at a line or at the end of input)
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Text;
using System.Threading;
using KGdPemveBD.ServiceReference;

namespace AppServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class KGdPemveWCF : IKGdPemveWCF
    {
        static readonly Dictionary<string, List<string>> proveedores = new Dictionary<string, List<string>>();
        static int logins;
        string usuario, empresa;

        public static ServiceHost Open(string valueA, string valueB)
        {
            var host = new ServiceHost(typeof(KGdPemveWCF));
            host.AddServiceEndpoint(typeof(IKGdPemveWCF), new NetTcpBinding(SecurityMode.Transport), "net.tcp://" + valueA + "/" + valueB);
            host.Open();
            return host;
        }

        static void Main(string[] args)
        {
            var host = Open(args[0], args[1]);
            Console.WriteLine("Escuchando en net.tcp://" + args[0] + "/" + args[1]);
            Console.ReadLine();
            host.Close();
        }

        static void Log(string call, params object[] args)
        {
            Console.WriteLine(call + "(" + string.Join(", ", args.Select(Texto)) + ")");
        }

        static string Texto(object o)
        {
            var arr = o as object[];
            return arr != null ? "{" + string.Join(", ", arr.Select(Texto)) + "}" : o == null ? "null" : o.ToString();
        }

        static List<string> Registros(string ProviderName)
        {
            List<string> registros;
            lock (proveedores)
                if (proveedores.TryGetValue(ProviderName, out registros)) return registros;
            throw new FaultException("Proveedor desconocido: " + ProviderName);
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Log("ProgramLogin", (object)pDataIN);
            var user = pDataIN != null && pDataIN.Length > 0 ? pDataIN[0] as string : null;
            pDataOUT = null;
            pStError = null;
            if (string.IsNullOrWhiteSpace(user))
            {
                pStError = "Falta el usuario";
                return 1;
            }
            usuario = user;
            pDataOUT = new object[] { user, Interlocked.Increment(ref logins) };
            return 0;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Log("AsignaEmpresa", (object)pDataIN);
            empresa = pDataIN[0] as string;
        }

        public DateTime BuscarFechaServidor()
        {
            Log("BuscarFechaServidor");
            return DateTime.Now;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Log("Generic", (object)pDataIN);
            pDataIN = pDataIN ?? new object[0];
            pDataOUT = new object[] { empresa, usuario }.Concat(pDataIN).ToArray();
            return pDataIN.Length;
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Log("EjecutarSQL", (object)pDataIN);
            var sql = pDataIN[0] as string;
            pDataOUT = null;
            pStError = null;
            if (string.IsNullOrWhiteSpace(sql))
            {
                pStError = "Sentencia SQL vacía";
                return 1;
            }
            pDataOUT = new object[] { empresa, sql };
            return 0;
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Log("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = new object[] { pStCodUsua, pStTipUsua, pStParams }.Concat(pArrPrograma).ToArray();
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Log("ActualizarSalidas", pStCodProg);
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Log("GenerarRMT", (object)pDataIN);
            return pDataIN.Length;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Log("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
            var bytes = Delta as byte[];
            var texto = bytes != null ? Encoding.UTF8.GetString(bytes) : (string)Delta;
            var nuevos = texto.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            lock (proveedores)
            {
                if (!proveedores.ContainsKey(ProviderName)) proveedores[ProviderName] = new List<string>();
                proveedores[ProviderName].AddRange(nuevos);
            }
            ErrorCount = 0;
            return null;
        }

        public object AS_GetProviderNames()
        {
            Log("AS_GetProviderNames");
            lock (proveedores)
                return string.Join(";", proveedores.Keys);
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Log("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
            var registros = Registros(ProviderName);
            lock (proveedores)
            {
                var salida = Count == -1 ? registros.ToList() : registros.Take(Count).ToList();
                RecsOut = salida.Count;
                return string.Join("\n", salida);
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Log("AS_GetParams", ProviderName, OwnerData);
            var registros = Registros(ProviderName);
            lock (proveedores)
                return registros.Count;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Log("AS_DataRequest", ProviderName, Data);
            return string.Join(",", Data);
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Log("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Log("AS_Execute", ProviderName, CommandText, Params, OwnerData);
            OwnerData = CommandText;
        }
    }
}
