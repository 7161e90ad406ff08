/*
 * Each test gets its own gateway and its own in-process server, because xUnit creates a new
 * instance of the class for every test. The constructor picks a free loopback port, starts the
 * host there and points the gateway at it. Dispose closes the gateway before the host. Most tests
 * log in through Ingresar first, since the server's echo faults until a user is set. Expected
 * values are echo lines: the operation, each argument with arrays spread item by item, then the
 * user and the company, joined by '|'. An empty company therefore leaves a trailing '|'.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using PicpcGateway;
using PicpcServer;
using Xunit;

namespace PicpcGateway.Tests
{
    // Llama PicpcComGateway como el cliente COM, contra el servidor sustituto de stubs/PicpcServer.
    public class PicpcComGatewayTests : IDisposable
    {
        private readonly int puerto;
        /// <summary>
        /// This field is not readonly because Reiniciar replaces it with a new host on the same
        /// port.
        /// </summary>
        private ServiceHost host;
        private readonly PicpcComGateway gateway = new PicpcComGateway();

        public PicpcComGatewayTests()
        {
            // Binding to port 0 makes the OS choose a free port, and the listener is stopped right
            // away so the host can bind that same number.
            TcpListener libre = new TcpListener(IPAddress.Loopback, 0);
            libre.Start();
            puerto = ((IPEndPoint)libre.LocalEndpoint).Port;
            libre.Stop();
            host = Program.Iniciar(puerto);
            gateway.Set_Appserver("localhost", puerto.ToString());
        }

        public void Dispose()
        {
            gateway.Dispose();
            host.Close();
        }

        private void Ingresar()
        {
            object datos;
            string error;
            // The server keeps only the first item as the user, so "clave" is not echoed and datos
            // holds just "juan".
            Assert.Equal(0, gateway.ProgramLogin(new object[] { "juan", "clave" }, out datos, out error));
            Assert.Equal(new object[] { "juan" }, datos);
            Assert.Equal("", error);
        }

        // Corta la conexión: el servidor se cierra y vuelve a escuchar en el mismo puerto.
        private void Reiniciar()
        {
            host.Close();
            host = Program.Iniciar(puerto);
        }

        [Fact]
        public void ProgramLogin_ingresa_y_devuelve_el_usuario()
        {
            Ingresar();
        }

        [Fact]
        public void ProgramLogin_rechazado_devuelve_1_y_el_error_del_servidor()
        {
            object datos;
            string error;
            // An empty first item makes the server return 1 with its message, and the gateway is
            // expected to pass both through unchanged.
            Assert.Equal(1, gateway.ProgramLogin(new object[] { "" }, out datos, out error));
            Assert.Equal("Usuario no válido: no se indicó el usuario", error);
        }

        [Fact]
        public void AS_GetRecords()
        {
            Ingresar();
            int recsOut;
            object parametros = new object[] { "p1", "p2" };
            object ownerData = "od";
            // Count 10 and Options 0 come before CommandText and RecsOut is skipped. The two
            // parameters spread to p1|p2, followed by "od", the user "juan" and the empty company.
            Assert.Equal("AS_GetRecords|dspEmp|10|0|select 1|p1|p2|od|juan|", gateway.AS_GetRecords("dspEmp", 10, out recsOut, 0, "select 1", ref parametros, ref ownerData));
            // The server sets RecsOut to the length of Params, which is 2 here.
            Assert.Equal(2, recsOut);
        }

        [Fact]
        public void AS_ApplyUpdates_sin_respuesta_devuelve_DBNull()
        {
            Ingresar();
            int errores;
            object ownerData = "od";
            // The server returns null here and the gateway is expected to hand back DBNull.Value.
            // OwnerData comes back replaced by the echo line.
            Assert.Equal(DBNull.Value, gateway.AS_ApplyUpdates("dspEmp", "delta", -1, out errores, ref ownerData));
            Assert.Equal(0, errores);
            Assert.Equal("AS_ApplyUpdates|dspEmp|delta|-1|od|juan|", ownerData);
        }

        [Fact]
        public void AS_DataRequest()
        {
            Ingresar();
            Assert.Equal("AS_DataRequest|dspEmp|a|b|juan|", gateway.AS_DataRequest("dspEmp", new object[] { "a", "b" }));
        }

        [Fact]
        public void AS_GetProviderNames()
        {
            Ingresar();
            Assert.Equal("AS_GetProviderNames|juan|", gateway.AS_GetProviderNames());
        }

        [Fact]
        public void AS_GetParams()
        {
            Ingresar();
            object ownerData = "od";
            Assert.Equal("AS_GetParams|dspEmp|od|juan|", gateway.AS_GetParams("dspEmp", ref ownerData));
        }

        [Fact]
        public void AS_RowRequest()
        {
            Ingresar();
            object ownerData = "od";
            Assert.Equal("AS_RowRequest|dspEmp|fila|1|od|juan|", gateway.AS_RowRequest("dspEmp", "fila", 1, ref ownerData));
        }

        [Fact]
        public void AS_Execute()
        {
            Ingresar();
            object parametros = "p1";
            object ownerData = "od";
            gateway.AS_Execute("dspEmp", "delete", ref parametros, ref ownerData);
            // The server writes its echo into Params, so the ref argument must come back holding
            // that line.
            Assert.Equal("AS_Execute|dspEmp|delete|p1|od|juan|", parametros);
        }

        [Fact]
        public void Generic()
        {
            Ingresar();
            object salida;
            // The server returns pDataIN.Length, which is 2 here, and wraps the echo in a one-item
            // array.
            Assert.Equal(2, gateway.Generic(new object[] { "a", "b" }, out salida));
            Assert.Equal(new object[] { "Generic|a|b|juan|" }, salida);
        }

        [Fact]
        public void BuscarFechaServidor()
        {
            // No login is needed because the server's date call skips the session check. Any time
            // within one minute either side of the local clock passes.
            Assert.InRange(gateway.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ActualizarSalidas()
        {
            Ingresar();
            gateway.ActualizarSalidas("KNMPICPC");
            // Recibidos is static and shared by every test in the process, so the test checks
            // membership rather than equality; ActualizarSalidas itself returns nothing.
            Assert.Contains("ActualizarSalidas|KNMPICPC|juan|", PicpcWcfService.Recibidos);
        }

        [Fact]
        public void BuscarPathProgramaArreglo()
        {
            Ingresar();
            object salida;
            gateway.BuscarPathProgramaArreglo(new object[] { "P1", "P2" }, "par", "A", "juan", out salida);
            // "juan" appears twice, first as the pStCodUsua argument and then as the session's
            // user.
            Assert.Equal(new object[] { "BuscarPathProgramaArreglo|P1|P2|par|A|juan|juan|" }, salida);
        }

        [Fact]
        public void GenerarRMT()
        {
            Ingresar();
            Assert.Equal(3, gateway.GenerarRMT(new object[] { "a", "b", "c" }));
            Assert.Contains("GenerarRMT|a|b|c|juan|", PicpcWcfService.Recibidos);
        }

        [Fact]
        public void AsignaEmpresa()
        {
            Ingresar();
            gateway.AsignaEmpresa(new object[] { "EMP01" });
            // With a company set, the line ends in EMP01 instead of a trailing '|'.
            Assert.Equal("AS_GetProviderNames|juan|EMP01", gateway.AS_GetProviderNames());
        }

        [Fact]
        public void EjecutarSQL()
        {
            Ingresar();
            object salida;
            string error;
            Assert.Equal(0, gateway.EjecutarSQL(new object[] { "update t", "x" }, out salida, out error));
            Assert.Equal(new object[] { "EjecutarSQL|update t|x|juan|" }, salida);
            Assert.Equal("", error);
        }

        [Fact]
        public void Dispose_cierra_la_conexion()
        {
            gateway.Dispose();
            // After Dispose the gateway is expected to raise a COMException instead of reaching
            // the server.
            Assert.Throws<COMException>(() => gateway.BuscarFechaServidor());
        }

        [Fact]
        public void Valores_reemplazados_DBNull_y_CommandText_nulo()
        {
            Ingresar();
            int recsOut;
            object parametros = DBNull.Value;
            object ownerData = "od";
            // The server prints a null item as "null". The two empty fields therefore require both
            // the null CommandText and the DBNull Params to arrive as values that print as empty
            // text.
            Assert.Equal("AS_GetRecords|dspEmp|-1|0|||od|juan|", gateway.AS_GetRecords("dspEmp", -1, out recsOut, 0, null, ref parametros, ref ownerData));
            Assert.Equal("AS_DataRequest|dspEmp||juan|", gateway.AS_DataRequest("dspEmp", DBNull.Value));
            object salida;
            // 1 is the server's pDataIN.Length, so DBNull is expected to arrive as a one-item
            // array whose item prints as empty text.
            Assert.Equal(1, gateway.Generic(DBNull.Value, out salida));
            Assert.Equal(new object[] { "Generic||juan|" }, salida);
        }

        [Fact]
        public void Falla_del_servidor_llega_como_COMException_con_su_mensaje()
        {
            // Without a login, ValidarSesion throws a FaultException, which the gateway is
            // expected to turn into a COMException with the same message.
            COMException ex = Assert.Throws<COMException>(() => gateway.AS_GetProviderNames());
            Assert.Equal("La sesión no ha ingresado al servidor de aplicaciones", ex.Message);
        }

        [Fact]
        public void Conexion_caida_ingresa_de_nuevo_y_reintenta()
        {
            Ingresar();
            // The restart drops the session, and the new per-session service starts with no user.
            // The echo still naming "juan" means the gateway is expected to log in again as that
            // user and retry the call.
            Reiniciar();
            int recsOut;
            object parametros = new object[] { "p1" };
            object ownerData = "od";
            Assert.Equal("AS_GetRecords|dspEmp|1|0|sql|p1|od|juan|", gateway.AS_GetRecords("dspEmp", 1, out recsOut, 0, "sql", ref parametros, ref ownerData));

            Reiniciar();
            object salida;
            string error;
            Assert.Equal(0, gateway.EjecutarSQL(new object[] { "update t" }, out salida, out error));
            Assert.Equal(new object[] { "EjecutarSQL|update t|juan|" }, salida);

            Reiniciar();
            // After the third restart, Generic is expected to end in a COMException rather than a
            // retried call.
            Assert.Throws<COMException>(() => gateway.Generic(new object[] { "a" }, out salida));
        }
    }
}
