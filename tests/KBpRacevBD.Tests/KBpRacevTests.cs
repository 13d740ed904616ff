using System;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KBpRacevBD;
using Xunit;

namespace KBpRacevBD.Tests
{
    // Each test opens the stand-in server on its own loopback port and drives KBpRacev as the
    // desktop program does.
    public class KBpRacevTests : IDisposable
    {
        /// <summary>
        /// The only provider names the server accepts; any other ProviderName faults, and
        /// AS_GetProviderNames returns these joined by ','.
        /// </summary>
        static readonly string[] Proveedores = { "Clientes", "Nomina" };
        /// <summary>
        /// Kept so Reiniciar reopens on the same port that KBpRacev still points at.
        /// </summary>
        readonly int puerto;
        ServiceHost host;
        readonly KBpRacev racev = new KBpRacev();

        public KBpRacevTests()
        {
            // Port 0 makes the system pick a free port; the listener is stopped again so the
            // ServiceHost can bind that port.
            TcpListener libre = new TcpListener(IPAddress.Loopback, 0);
            libre.Start();
            puerto = ((IPEndPoint)libre.LocalEndpoint).Port;
            libre.Stop();
            host = KBpRacevServer.Program.Abrir(puerto, Proveedores);
            racev.Set_Appserver("127.0.0.1", puerto.ToString());
        }

        public void Dispose()
        {
            // Abort tears the host down at once, without waiting for open sessions to close.
            host.Abort();
        }

        /// <summary>
        /// Returns ProgramLogin's code: 0 when the user is accepted, 1 when refused.
        /// </summary>
        int Ingresar(string usuario, out object dataOut, out string txtError)
        {
            return racev.ProgramLogin(new object[] { usuario }, out dataOut, out txtError);
        }

        /// <summary>
        /// For tests that only need a logged-in session and ignore the login's outputs.
        /// </summary>
        void Ingresar(string usuario)
        {
            object dataOut;
            string txtError;
            Ingresar(usuario, out dataOut, out txtError);
        }

        void Reiniciar()
        {
            // Aborting drops every server session, so the reopened host starts with no user and no
            // company, while KBpRacev still holds its channel to the old host.
            host.Abort();
            host = KBpRacevServer.Program.Abrir(puerto, Proveedores);
        }

        [Fact]
        public void ProgramLogin_AceptaUsuarioYRechazaVacio()
        {
            object dataOut;
            string txtError;
            Assert.Equal(0, Ingresar("ana", out dataOut, out txtError));
            // On success the server sends the input array back as the output.
            Assert.Equal(new object[] { "ana" }, (object[])dataOut);
            Assert.Equal(1, Ingresar("", out dataOut, out txtError));
            Assert.Equal("Usuario no válido", txtError);
        }

        [Fact]
        public void AS_GetRecords_EnvuelveParamsYLoVacia()
        {
            Ingresar("ana");
            int recsOut;
            object parametros = 5;
            object ownerData = "od";
            object resultado = racev.AS_GetRecords("Clientes", 10, out recsOut, 2, null, ref parametros, ref ownerData);
            // Eco joins "ana", "Clientes", 10, 2, the null CommandText as empty, and Params as its
            // items; RecsOut 1 is Params.Length, so the 5 arrived as a one-item array, and
            // parametros is expected back as an empty string.
            Assert.Equal("ana|Clientes|10|2||5", resultado);
            Assert.Equal(1, recsOut);
            Assert.Equal("", parametros);
        }

        [Fact]
        public void AS_ApplyUpdates_NullLlegaComoDBNull()
        {
            Ingresar("ana");
            int errorCount;
            object ownerData = "";
            // The server returns null, which KBpRacev hands back as DBNull.Value; ownerData is
            // what the server wrote into OwnerData.
            Assert.Equal(DBNull.Value, racev.AS_ApplyUpdates("Clientes", "delta", 3, out errorCount, ref ownerData));
            Assert.Equal(0, errorCount);
            Assert.Equal("Clientes|delta|3", ownerData);
        }

        [Fact]
        public void AS_DataRequest_DBNullSeEnviaComoVacio()
        {
            Ingresar("ana");
            // The empty text after '|' is Data as the server joined it.
            Assert.Equal("Nomina|", racev.AS_DataRequest("Nomina", DBNull.Value));
        }

        [Fact]
        public void AS_GetProviderNames_DevuelveLosProveedores()
        {
            Ingresar("ana");
            Assert.Equal("Clientes,Nomina", racev.AS_GetProviderNames());
        }

        [Fact]
        public void AS_GetParams_DevuelveLoCalculado()
        {
            Ingresar("ana");
            object ownerData = "od";
            Assert.Equal("Clientes|od", racev.AS_GetParams("Clientes", ref ownerData));
        }

        [Fact]
        public void AS_RowRequest_DevuelveLoCalculado()
        {
            Ingresar("ana");
            object ownerData = "od";
            Assert.Equal("Clientes|fila|4|od", racev.AS_RowRequest("Clientes", "fila", 4, ref ownerData));
        }

        [Fact]
        public void AS_Execute_DevuelveParams()
        {
            Ingresar("ana");
            object parametros = "p";
            object ownerData = "";
            racev.AS_Execute("Clientes", "cmd", ref parametros, ref ownerData);
            Assert.Equal("Clientes|cmd|p", parametros);
        }

        [Fact]
        public void Generic_DBNullSeEnviaComoVacio()
        {
            Ingresar("ana");
            object dataOut;
            // Generic returns the input's length and echoes it, so 1 and [""] show that
            // DBNull.Value was sent as one empty string.
            Assert.Equal(1, racev.Generic(DBNull.Value, out dataOut));
            Assert.Equal(new object[] { "" }, (object[])dataOut);
        }

        [Fact]
        public void BuscarFechaServidor_DevuelveLaFecha()
        {
            Ingresar("ana");
            // The server reads its own clock on the same machine, so a minute either side covers
            // the call's delay.
            Assert.InRange(racev.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ActualizarSalidas_FallaSinIngresoComoCOMException()
        {
            // Before login the server's fault message comes through unchanged in the COMException;
            // after login the same call succeeds.
            Assert.Equal("Sesión sin ingreso", Assert.Throws<COMException>(() => racev.ActualizarSalidas("P1")).Message);
            Ingresar("ana");
            racev.ActualizarSalidas("P1");
        }

        [Fact]
        public void GenerarRMT_DevuelveLaCuenta()
        {
            Ingresar("ana");
            Assert.Equal(3, racev.GenerarRMT(new object[] { "a", "b", "c" }));
        }

        [Fact]
        public void BuscarPathProgramaArreglo_DevuelveUnTextoPorPrograma()
        {
            Ingresar("ana");
            object dataOut;
            racev.BuscarPathProgramaArreglo(new object[] { "p1", "p2" }, "x", "T", "U", out dataOut);
            // One joined string per program, followed by the three shared arguments.
            Assert.Equal(new object[] { "p1|x|T|U", "p2|x|T|U" }, (object[])dataOut);
        }

        [Fact]
        public void EjecutarSQL_UsaLaEmpresaAsignada()
        {
            Ingresar("ana");
            racev.AsignaEmpresa(new object[] { "E1" });
            object dataOut;
            string error;
            Assert.Equal(0, racev.EjecutarSQL(new object[] { "q" }, out dataOut, out error));
            // The company given to AsignaEmpresa is kept in the server's session and put ahead of
            // the input.
            Assert.Equal(new object[] { "E1", "q" }, (object[])dataOut);
            Assert.Equal("", error);
        }

        [Fact]
        public void Dispose_CierraElCanal()
        {
            Ingresar("ana");
            racev.Dispose();
            // After Dispose no new channel is opened; the call throws.
            Assert.Throws<COMException>(() => racev.AS_GetProviderNames());
        }

        [Fact]
        public void ProveedorDesconocido_LlegaComoCOMException()
        {
            Ingresar("ana");
            object ownerData = "";
            Assert.Equal("Proveedor desconocido: Otro", Assert.Throws<COMException>(() => racev.AS_GetParams("Otro", ref ownerData)).Message);
        }

        [Fact]
        public void EjecutarSQL_ConEntradaQueNoEsArreglo_LanzaCOMException()
        {
            Ingresar("ana");
            object dataOut;
            string error;
            // A plain string where an array is expected also ends as a COMException.
            Assert.Throws<COMException>(() => racev.EjecutarSQL("q", out dataOut, out error));
        }

        [Fact]
        public void TrasReinicio_ReconectaEIngresaDeNuevo()
        {
            Ingresar("ana");
            // Reads the private channel field so its state can be checked after the restart.
            IClientChannel anterior = (IClientChannel)typeof(KBpRacev).GetField("com", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(racev);
            Reiniciar();
            int recsOut;
            object parametros = DBNull.Value;
            object ownerData = "";
            // The call still succeeds and the server sees user "ana", so KBpRacev logged in again
            // on a new channel with the earlier user.
            Assert.Equal("ana|Clientes|0|0||", racev.AS_GetRecords("Clientes", 0, out recsOut, 0, "", ref parametros, ref ownerData));
            // The channel to the aborted host has been closed.
            Assert.Equal(CommunicationState.Closed, anterior.State);
            Reiniciar();
            object dataOut;
            string error;
            Assert.Equal(0, racev.EjecutarSQL(new object[] { "q" }, out dataOut, out error));
            // The new session never had a company assigned, so the first item is null.
            Assert.Equal(new object[] { null, "q" }, (object[])dataOut);
        }

        [Fact]
        public void TrasReinicio_IngresoRechazado_LanzaCOMException()
        {
            Ingresar("");
            Reiniciar();
            int recsOut;
            object parametros = "";
            object ownerData = "";
            // The login made on reconnecting is refused, and its error text becomes the exception
            // message.
            Assert.Equal("Usuario no válido", Assert.Throws<COMException>(() => racev.AS_GetRecords("Clientes", 0, out recsOut, 0, "", ref parametros, ref ownerData)).Message);
        }

        [Fact]
        public void TrasReinicio_GenericLanzaMensajeDeInactividad()
        {
            Ingresar("ana");
            Reiniciar();
            object dataOut;
            // Generic does not reconnect after a restart; it throws with this message instead.
            Assert.Contains("El tiempo de inactividad ha sido superado", Assert.Throws<COMException>(() => racev.Generic(new object[] { "a" }, out dataOut)).Message);
        }

        [Fact]
        public void TrasReinicio_ProgramLoginDevuelveUnoConElError()
        {
            Ingresar("ana");
            Reiniciar();
            object dataOut;
            string txtError;
            // ProgramLogin against the lost session returns 1 with an error text instead of
            // logging in again.
            Assert.Equal(1, Ingresar("ana", out dataOut, out txtError));
            Assert.NotEmpty(txtError);
        }
    }
}
