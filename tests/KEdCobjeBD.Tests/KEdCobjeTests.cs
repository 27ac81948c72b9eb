using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Proxies;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading;
using Xunit;

namespace KEdCobjeBD.Tests
{
    // Each test uses KEdCobje as the Delphi client does, against the stand-in server on a free loopback port.
    public class KEdCobjeTests : IDisposable
    {
        readonly int port;
        ServiceHost host;
        readonly KEdCobje kedcobje = new KEdCobje();
        readonly Midas.IAppServer appServer;
        object datos;
        string error;
        object ownerData;
        object parametros = DBNull.Value;
        /// <summary>
        /// Saved so Dispose can undo the Console.SetOut made by AgotarElTiempo.
        /// </summary>
        readonly TextWriter consola = Console.Out;
        int errores, registros;

        public KEdCobjeTests()
        {
            // Listening on port 0 makes the OS pick a free loopback port; the listener stops at
            // once so the server can bind that port.
            TcpListener libre = new TcpListener(IPAddress.Loopback, 0);
            libre.Start();
            port = ((IPEndPoint)libre.LocalEndpoint).Port;
            libre.Stop();
            host = KactusAppServer.Program.Open(port);
            kedcobje.Set_Appserver("localhost", port.ToString());
            appServer = kedcobje;
        }

        public void Dispose()
        {
            kedcobje.Dispose();
            host.Close();
            Console.SetOut(consola);
        }

        int Login(string usuario)
        {
            return kedcobje.ProgramLogin(new object[] { usuario, "clave" }, out datos, out error);
        }

        object GetRecords(string proveedor)
        {
            return appServer.AS_GetRecords(proveedor, -1, out registros, 0, null, ref parametros, ref ownerData);
        }

        IContextChannel Canal()
        {
            // GetField returns null if the field is renamed, and GetValue then throws
            // NullReferenceException; the cast assumes the field holds a WCF channel.
            return (IContextChannel)typeof(KEdCobje).GetField("com", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(kedcobje);
        }

        // The server answers later than the call waits: it gets the call, but the reply times out.
        void AgotarElTiempo()
        {
            Canal().OperationTimeout = TimeSpan.FromMilliseconds(100);
            // Console.Out is process-wide, so this reaches the in-process server too.
            Console.SetOut(new Lenta());
        }

        // The stand-in server writes a line for each call it gets.
        class Lenta : StringWriter
        {
            public override void WriteLine(string value) { Thread.Sleep(300); }
        }

        void ReiniciarServidor()
        {
            host.Close();
            host = KactusAppServer.Program.Open(port);
        }

        [Fact]
        public void ProgramLogin_DevuelveLosDatosDelUsuario_OElErrorDelServidor()
        {
            Assert.Equal(0, Login("admin"));
            Assert.Equal(new object[] { "admin" }, datos);
            Assert.Equal(1, Login(""));
            Assert.Equal("Usuario no indicado", error);
        }

        [Fact]
        public void AS_ApplyUpdates_GuardaElPaquete_QueAS_GetRecordsDevuelve()
        {
            Login("admin");
            Assert.Same(DBNull.Value, appServer.AS_ApplyUpdates("dspPaquete", new byte[] { 1, 2, 3 }, 0, out errores, ref ownerData));
            Assert.Equal(new byte[] { 1, 2, 3 }, GetRecords("dspPaquete"));
            // parametros went in as DBNull.Value and is expected back as an empty string.
            Assert.Equal("", parametros);

            AgotarElTiempo();
            Assert.Contains("TimeoutException", Assert.Throws<COMException>(() => appServer.AS_ApplyUpdates("dspPaquete", new byte[] { 4 }, 0, out errores, ref ownerData)).Message);
        }

        [Fact]
        public void ComandosDelProveedor()
        {
            Login("admin");
            parametros = "";
            appServer.AS_Execute("dspComando", "UPDATE EMPLEADOS", ref parametros, ref ownerData);
            Assert.Equal("UPDATE EMPLEADOS", appServer.AS_GetParams("dspComando", ref ownerData));
            Assert.Equal("fila", appServer.AS_RowRequest("dspComando", "fila", 1, ref ownerData));
            Assert.Equal("", appServer.AS_DataRequest("dspComando", DBNull.Value));
            appServer.AS_ApplyUpdates("dspNombres", new byte[] { 1 }, 0, out errores, ref ownerData);
            // The provider list lives in a static dictionary, so it also holds names from other
            // tests: Contains rather than Equal.
            Assert.Contains("dspNombres", (string)appServer.AS_GetProviderNames());
        }

        [Fact]
        public void Generic_EnviaDBNullComoUnaCadenaVacia()
        {
            Login("admin");
            object salida;
            Assert.Equal(1, kedcobje.Generic(DBNull.Value, out salida));
            Assert.Equal(new object[] { "" }, salida);
        }

        [Fact]
        public void BuscarFechaServidor_DevuelveElRelojDelServidor()
        {
            Login("admin");
            Assert.InRange(kedcobje.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void EjecutarSQL_ConLaEmpresaAsignada_OElErrorDelServidor()
        {
            Login("admin");
            kedcobje.AsignaEmpresa(new object[] { "EMP01" });
            Assert.Equal(0, kedcobje.EjecutarSQL(new object[] { "SELECT 1" }, out datos, out error));
            Assert.Equal(new object[] { "SELECT 1", "admin", "EMP01" }, datos);
            Assert.Equal(1, kedcobje.EjecutarSQL(new object[] { "" }, out datos, out error));
            Assert.Equal("Sentencia SQL vacia", error);

            AgotarElTiempo();
            Assert.Contains("TimeoutException", Assert.Throws<COMException>(() => kedcobje.EjecutarSQL(new object[] { "DELETE EMPLEADOS" }, out datos, out error)).Message);
        }

        [Fact]
        public void BuscarPathProgramaArreglo_GenerarRMT_ActualizarSalidas()
        {
            Login("admin");
            kedcobje.BuscarPathProgramaArreglo(new object[] { "NmLiqui", "BiEmple" }, "p=1", "A", "admin", out datos);
            // Each element becomes type/user/program?params, e.g. "A" + "/" + "admin" + "/" +
            // "NmLiqui" + "?" + "p=1".
            Assert.Equal(new object[] { "A/admin/NmLiqui?p=1", "A/admin/BiEmple?p=1" }, datos);
            Assert.Equal(2, kedcobje.GenerarRMT(new object[] { "a", "b" }));
            kedcobje.ActualizarSalidas("NmLiqui");
        }

        [Fact]
        public void UnFalloDelServidor_LlegaComoCOMExceptionConSuMensaje()
        {
            Login("admin");
            Assert.Equal("Proveedor desconocido: dspDesconocido", Assert.Throws<COMException>(() => GetRecords("dspDesconocido")).Message);
        }

        [Fact]
        public void AlCaerLaConexion_IniciaSesionDeNuevoYResponde()
        {
            Login("admin");
            appServer.AS_ApplyUpdates("dspReconexion", new byte[] { 7 }, 0, out errores, ref ownerData);
            ReiniciarServidor();
            Assert.Equal(new byte[] { 7 }, GetRecords("dspReconexion"));
        }

        [Fact]
        public void AlCaerLaConexion_UnInicioDeSesionRechazadoLlegaComoCOMException()
        {
            Login("");
            ReiniciarServidor();
            // The test expects the login after the restart to fail like the first one and its
            // error text to become the COMException message.
            Assert.Equal("Usuario no indicado", Assert.Throws<COMException>(() => GetRecords("dspPaquete")).Message);
        }

        [Fact]
        public void Dispose_CierraElCanal_OLoAbortaSiFallo()
        {
            Login("admin");
            kedcobje.Dispose();
            Assert.Contains("ObjectDisposedException", Assert.Throws<COMException>(() => kedcobje.BuscarFechaServidor()).Message);

            kedcobje.Set_Appserver("localhost", port.ToString());
            IContextChannel canal = Canal();
            // Mono's channel never faults by itself here: fault the ClientRuntimeChannel behind its proxy.
            RealProxy proxy = RemotingServices.GetRealProxy(canal);
            object interno = proxy.GetType().GetField("channel", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(proxy);
            // Fault is protected on CommunicationObject, hence the reflective call; it moves the
            // channel straight to Faulted.
            typeof(CommunicationObject).GetMethod("Fault", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(interno, null);
            Assert.Equal(CommunicationState.Faulted, canal.State);
            // Close on a Faulted channel throws, whereas Abort ends quietly in Closed, the state
            // checked next.
            kedcobje.Dispose();
            Assert.Equal(CommunicationState.Closed, canal.State);
        }
    }
}
