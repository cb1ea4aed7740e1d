// Stand-in for the back-end application server that KNmDasigBD calls over WCF: it keeps the
// logged-in user, the company and the providers used in the session, and echoes what arrives.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Description;
using KNmDasigBD.ServiceReference;
namespace AppServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
    public class ServidorAplicacion : IKNmDasigWCF
    {
        string usuario;
        string empresa;
        readonly List<string> proveedores = new List<string>();

        public static ServiceHost Abrir(string port)
        {
            ServiceHost host = new ServiceHost(typeof(ServidorAplicacion));
            host.AddServiceEndpoint(typeof(IKNmDasigWCF), new NetTcpBinding(SecurityMode.None), "net.tcp://localhost:" + port + "/IKNmDasigWCF");
            host.Description.Behaviors.Find<ServiceDebugBehavior>().IncludeExceptionDetailInFaults = true;
            host.Open();
            return host;
        }

        static void Main(string[] args)
        {
            Console.WriteLine("AppServer listening on " + Abrir(args[0]).Description.Endpoints[0].Address);
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        }

        static string Texto(object v)
        {
            if (v is object[] a) return "[" + string.Join(",", a.Select(Texto)) + "]";
            if (v is byte[] b) return BitConverter.ToString(b);
            return Convert.ToString(v, CultureInfo.InvariantCulture);
        }

        static object Eco(string op, object v) { return v == null ? null : op + ":" + Texto(v); }

        void Sesion(string op, params object[] datos)
        {
            Console.WriteLine(op + " " + Texto(datos));
            if (usuario == null) throw new FaultException(op + ": log in first");
        }

        void Proveedor(string ProviderName) { if (!proveedores.Contains(ProviderName)) proveedores.Add(ProviderName); }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Console.WriteLine("ProgramLogin " + Texto(pDataIN));
            string user = Texto(pDataIN?.FirstOrDefault());
            pDataOUT = new object[0];
            if (string.IsNullOrEmpty(user)) { pStError = "ProgramLogin: empty user name"; return 1; }
            usuario = user; pStError = "";
            pDataOUT = new object[] { "user " + usuario };
            return 0;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Sesion("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
            Proveedor(ProviderName);
            ErrorCount = MaxErrors;
            OwnerData = Eco("AS_ApplyUpdates", OwnerData);
            return Eco(ProviderName, Delta);
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Sesion("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
            Proveedor(ProviderName);
            RecsOut = Params.Length;
            OwnerData = Eco("AS_GetRecords", OwnerData);
            return ProviderName + " " + CommandText + " " + Texto(Params) + " company " + empresa + " user " + usuario;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Sesion("AS_DataRequest", ProviderName, Data);
            return Eco(ProviderName, Data);
        }

        public object AS_GetProviderNames()
        {
            Sesion("AS_GetProviderNames");
            return string.Join(",", proveedores);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Sesion("AS_GetParams", ProviderName, OwnerData);
            OwnerData = Eco("AS_GetParams", OwnerData);
            return "params " + ProviderName;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Sesion("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
            OwnerData = Eco("AS_RowRequest", OwnerData);
            return Eco(ProviderName + " " + RequestType, Row);
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Sesion("AS_Execute", ProviderName, CommandText, Params, OwnerData);
            Params = Eco(CommandText, Params);
            OwnerData = Eco("AS_Execute", OwnerData);
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Sesion("Generic", pDataIN);
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Sesion("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Sesion("ActualizarSalidas", pStCodProg);
            if (string.IsNullOrEmpty(pStCodProg)) throw new FaultException("ActualizarSalidas: empty program code");
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Sesion("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = pArrPrograma.Select(p => (object)(pStCodUsua + "/" + pStTipUsua + "/" + Texto(p) + "?" + pStParams)).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Sesion("GenerarRMT", pDataIN);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Sesion("AsignaEmpresa", pDataIN);
            empresa = Texto(pDataIN[0]);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Sesion("EjecutarSQL", pDataIN);
            pDataOUT = new object[] { "user " + usuario }.Concat(pDataIN).ToArray();
            pStError = "";
            return pDataIN.Length;
        }
    }
}
