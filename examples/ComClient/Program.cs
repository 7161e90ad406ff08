// Hace la parte del cliente MIDAS (Delphi) que crea KNmPicpcBD.KNmPicpc por COM.
// mono ComClient.exe SERVIDOR PUERTO USUARIO [EMPRESA]
using System;
using PicpcGateway;

namespace ComClient
{
    static class Program
    {
        static void Main(string[] args)
        {
            PicpcComGateway gateway = new PicpcComGateway();
            // args[0] is the server and args[1] the port; with fewer than three arguments the
            // indexing above and below throws before any call is made.
            gateway.Set_Appserver(args[0], args[1]);

            object datosSalida;
            string error;
            // Only the first item goes in as the user; a result of 1 means the login was refused
            // and error holds the reason, while any other value goes on to the calls below.
            int login = gateway.ProgramLogin(new object[] { args[2] }, out datosSalida, out error);
            Console.WriteLine("ProgramLogin: " + login);
            if (login == 1)
                Console.WriteLine("Error: " + error);
            else
            {
                // The company is the optional fourth argument, sent as an empty string when it is
                // absent.
                gateway.AsignaEmpresa(new object[] { args.Length > 3 ? args[3] : "" });
                Console.WriteLine("BuscarFechaServidor: " + gateway.BuscarFechaServidor());

                int registros;
                object parametros = new object[] { "1", "2" };
                object ownerData = "";
                Console.WriteLine("AS_GetRecords: " + gateway.AS_GetRecords("dspEmpleados", -1, out registros, 0, "select * from empleados", ref parametros, ref ownerData));

                gateway.EjecutarSQL(new object[] { "update empleados set activo = 'S'" }, out datosSalida, out error);
                // datosSalida is reused from the login call and is cast to object[] to print only
                // its first element.
                Console.WriteLine("EjecutarSQL: " + ((object[])datosSalida)[0]);
            }
            gateway.Dispose();
        }
    }
}
