// Stand-in for the application server, which can't be had here: it hosts IKBpRacevWCF on this
// machine's loopback and computes each answer from what the call received.
using System;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using KBpRacevBD.ServiceReference;

namespace KBpRacevServer
{
    public static class Program
    {
        public static string[] Proveedores = new string[0];

        static void Main(string[] args)
        {
            Abrir(int.Parse(args[0]), args.Skip(1).ToArray());
            Console.WriteLine("Servidor listo en net.tcp://127.0.0.1:" + args[0] + "/IKBpRacevWCF");
            Thread.Sleep(Timeout.Infinite);
        }

        public static ServiceHost Abrir(int puerto, string[] proveedores)
        {
            Proveedores = proveedores;
            ServiceHost host = new ServiceHost(typeof(Servidor));
            host.AddServiceEndpoint(typeof(IKBpRacevWCF), new NetTcpBinding(SecurityMode.None),
                "net.tcp://127.0.0.1:" + puerto + "/IKBpRacevWCF");
            host.Open();
            return host;
        }
    }

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class Servidor : IKBpRacevWCF
    {
        string usuario;
        object empresa;

        // Values in order separated by '|', an array as its items separated by ','.
        static string Eco(params object[] valores)
        {
            return string.Join("|", valores.Select(v => v is object[] a ? string.Join(",", a) : Convert.ToString(v)));
        }

        void Entrar(string operacion)
        {
            Console.WriteLine(operacion + " " + usuario);
            if (usuario == null)
            {
                throw new FaultException("Sesión sin ingreso");
            }
        }

        void Entrar(string operacion, string ProviderName)
        {
            Entrar(operacion);
            if (!Program.Proveedores.Contains(ProviderName))
            {
                throw new FaultException("Proveedor desconocido: " + ProviderName);
            }
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Entrar("AS_ApplyUpdates", ProviderName);
            ErrorCount = 0;
            OwnerData = Eco(ProviderName, Delta, MaxErrors);
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Entrar("AS_GetRecords", ProviderName);
            RecsOut = Params.Length;
            return Eco(usuario, ProviderName, Count, Options, CommandText, Params);
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Entrar("AS_DataRequest", ProviderName);
            return Eco(ProviderName, Data);
        }

        public object AS_GetProviderNames()
        {
            Entrar("AS_GetProviderNames");
            return string.Join(",", Program.Proveedores);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Entrar("AS_GetParams", ProviderName);
            return Eco(ProviderName, OwnerData);
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Entrar("AS_RowRequest", ProviderName);
            return Eco(ProviderName, Row, RequestType, OwnerData);
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Entrar("AS_Execute", ProviderName);
            Params = Eco(ProviderName, CommandText, Params);
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            string usuarioIN = pDataIN == null || pDataIN.Length == 0 ? "" : Convert.ToString(pDataIN[0]);
            Console.WriteLine("ProgramLogin " + usuarioIN);
            if (usuarioIN == "")
            {
                pDataOUT = new object[0];
                pStError = "Usuario no válido";
                return 1;
            }
            usuario = usuarioIN;
            pDataOUT = pDataIN;
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Entrar("Generic");
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Entrar("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Entrar("ActualizarSalidas");
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Entrar("BuscarPathProgramaArreglo");
            pDataOUT = pArrPrograma.Select(p => (object)Eco(p, pStParams, pStTipUsua, pStCodUsua)).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Entrar("GenerarRMT");
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Entrar("AsignaEmpresa");
            empresa = pDataIN[0];
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Entrar("EjecutarSQL");
            pDataOUT = new[] { empresa }.Concat(pDataIN).ToArray();
            pStError = "";
            return 0;
        }
    }
}
