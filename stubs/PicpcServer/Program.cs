// Stand-in for the Kactus application server, another program that no registry serves.
// No database: it answers each call with what it received, and keeps the session's user and company.
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Description;
using PicpcGateway.ServiceReference;

namespace PicpcServer
{
    public static class Program
    {
        // mono PicpcServer.exe [puerto]
        static void Main(string[] args)
        {
            ServiceHost host = Iniciar(args.Length > 0 ? int.Parse(args[0]) : 8523);
            Console.WriteLine("Escuchando en " + host.Description.Endpoints[0].Address + " (Enter para terminar)");
            Console.ReadLine();
            host.Close();
        }

        public static ServiceHost Iniciar(int puerto)
        {
            ServiceHost host = new ServiceHost(typeof(PicpcWcfService));
            // Mono escucha en todas las interfaces para "localhost": la escucha va a 127.0.0.1, la dirección es la de ServiceWrapper.
            string ruta = ":" + puerto + "/" + typeof(IPicpcWcfService).Name;
            host.AddServiceEndpoint(typeof(IPicpcWcfService), new NetTcpBinding(SecurityMode.Transport), "net.tcp://localhost" + ruta, new Uri("net.tcp://127.0.0.1" + ruta));
            host.Description.Behaviors.Find<ServiceDebugBehavior>().IncludeExceptionDetailInFaults = true;
            host.Open();
            return host;
        }
    }

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
    public class PicpcWcfService : IPicpcWcfService
    {
        public static readonly List<string> Recibidos = new List<string>();
        private string usuario = "";
        private string empresa = "";

        private void ValidarSesion()
        {
            if (usuario == "")
                throw new FaultException("La sesión no ha ingresado al servidor de aplicaciones");
        }

        // Una línea: la operación, cada argumento recibido (los arreglos ítem por ítem), el usuario y la empresa.
        private string Eco(string operacion, params object[] argumentos)
        {
            ValidarSesion();
            List<string> partes = new List<string> { operacion };
            foreach (object argumento in argumentos)
                foreach (object item in argumento as object[] ?? new[] { argumento })
                    partes.Add(item == null ? "null" : item.ToString());
            partes.Add(usuario);
            partes.Add(empresa);
            string linea = string.Join("|", partes);
            Console.WriteLine(linea);
            lock (Recibidos) Recibidos.Add(linea);
            return linea;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            OwnerData = Eco("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            RecsOut = Params == null ? 0 : Params.Length;
            return Eco("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            return Eco("AS_DataRequest", ProviderName, Data);
        }

        public object AS_GetProviderNames()
        {
            return Eco("AS_GetProviderNames");
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            return Eco("AS_GetParams", ProviderName, OwnerData);
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            return Eco("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Params = Eco("AS_Execute", ProviderName, CommandText, Params, OwnerData);
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            pDataOUT = null;
            if (pDataIN == null || pDataIN.Length == 0 || Convert.ToString(pDataIN[0]) == "")
            {
                pStError = "Usuario no válido: no se indicó el usuario";
                return 1;
            }
            usuario = Convert.ToString(pDataIN[0]);
            pDataOUT = new object[] { usuario };
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            pDataOUT = new object[] { Eco("Generic", pDataIN) };
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Eco("ActualizarSalidas", pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            pDataOUT = new object[] { Eco("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua) };
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Eco("GenerarRMT", pDataIN);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            ValidarSesion();
            empresa = Convert.ToString(pDataIN[0]);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            pDataOUT = new object[] { Eco("EjecutarSQL", pDataIN) };
            pStError = "";
            return 0;
        }
    }
}
