/*
 * Runs KGdPemve end to end against an in-process AppServer.KGdPemveWCF host over net.tcp on a
 * loopback port. The Servidor fixture opens that host once, and every test in KGdPemveTests shares
 * it. The server's static provider lists and login counter therefore carry over between tests, so
 * each test writes to its own provider name and checks the counter only as a lower bound. Each
 * test builds its own KGdPemve through Nuevo or Conectar, and the expected values assume each
 * instance starts a fresh session with no empresa. The assertions pin how KGdPemve hands server
 * results, faults and DBNull or null arguments back to its callers.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KGdPemveBD;
using Xunit;

public class Servidor : IDisposable
{
    public readonly string Direccion;
    readonly ServiceHost host;

    public Servidor()
    {
        // Binding port 0 lets the OS pick a free port; the listener is stopped right after so the
        // service host can bind that same port.
        var libre = new TcpListener(IPAddress.Loopback, 0);
        libre.Start();
        Direccion = "localhost:" + ((IPEndPoint)libre.LocalEndpoint).Port;
        libre.Stop();
        host = AppServer.KGdPemveWCF.Open(Direccion, "KGdPemveWCF");
    }

    /// <summary>
    /// Runs once, after the last test of the class, and closes the shared host.
    /// </summary>
    public void Dispose() { host.Close(); }
}

public class KGdPemveTests : IClassFixture<Servidor>
{
    readonly Servidor servidor;
    public KGdPemveTests(Servidor servidor) { this.servidor = servidor; }

    /// <summary>
    /// Points a new client at the fixture's server without logging in; the service name must match
    /// the one passed to Open.
    /// </summary>
    KGdPemve Nuevo()
    {
        var k = new KGdPemve();
        k.Set_Appserver(servidor.Direccion, "KGdPemveWCF");
        return k;
    }

    /// <summary>
    /// Logs in as the given user and fails the test on a nonzero code, so tests that need a session
    /// start from here.
    /// </summary>
    KGdPemve Conectar(string usuario = "ana")
    {
        var k = Nuevo();
        object datos;
        string error;
        Assert.Equal(0, k.ProgramLogin(new object[] { usuario }, out datos, out error));
        return k;
    }

    [Fact]
    public void ConectaYEntra()
    {
        var k = Nuevo();
        object datos;
        string error;
        Assert.Equal(0, k.ProgramLogin(new object[] { "luis" }, out datos, out error));
        Assert.Equal("luis", ((object[])datos)[0]);
        // The second element is the server's login count, which every session on the shared
        // fixture increments, so only a lower bound holds.
        Assert.True((int)((object[])datos)[1] >= 1);
    }

    [Fact]
    public void LoginRechazadoDevuelveCodigoYError()
    {
        var k = Nuevo();
        object datos;
        string error;
        // A blank user is rejected by the server with code 1, and its message comes back in error.
        Assert.Equal(1, k.ProgramLogin(new object[] { " " }, out datos, out error));
        Assert.Equal("Falta el usuario", error);

        // Un servidor que no responde a tiempo: se detiene en la línea que escribe por cada llamada
        // y el canal espera 2 s.
        var salida = Console.Out;
        // The server logs each call through Console.Out, so this writer blocks the server's
        // ProgramLogin handler until Continuar is set, longer than the 2 s timeout.
        var detenido = new SalidaDetenida();
        Console.SetOut(detenido);
        ((IContextChannel)typeof(KGdPemve).GetField("com", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(k)).OperationTimeout = TimeSpan.FromSeconds(2);
        try
        {
            // A timeout is expected to come back as a nonzero code with a message, not as an
            // exception.
            Assert.NotEqual(0, k.ProgramLogin(new object[] { "luis" }, out datos, out error));
            Assert.NotEmpty(error);
        }
        finally
        {
            // Releasing the blocked server thread before restoring the console lets its pending
            // call finish; without it that thread would stay waiting.
            detenido.Continuar.Set();
            Console.SetOut(salida);
        }
    }

    class SalidaDetenida : System.IO.StringWriter
    {
        public readonly System.Threading.ManualResetEvent Continuar = new System.Threading.ManualResetEvent(false);
        public override void WriteLine(string value) { Continuar.WaitOne(); }
    }

    [Fact]
    public void EmpresaYFechaDelServidor()
    {
        var k = Conectar();
        k.AsignaEmpresa(new object[] { "EMP01" });
        object datos;
        k.Generic(new object[0], out datos);
        Assert.Equal("EMP01", ((object[])datos)[0]);
        Assert.InRange(k.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
    }

    [Fact]
    public void GenericConDatosDBNullYNull()
    {
        var k = Conectar("eva");
        object datos;
        Assert.Equal(2, k.Generic(new object[] { "a", 7 }, out datos));
        // empresa is null because this session never called AsignaEmpresa; it is followed by
        // usuario, then the inputs.
        Assert.Equal(new object[] { null, "eva", "a", 7 }, (object[])datos);
        // DBNull.Value is expected to reach the server as one empty string: the count is 1, and
        // the string sits at index 2, after empresa and usuario.
        Assert.Equal(1, k.Generic(DBNull.Value, out datos));
        Assert.Equal("", ((object[])datos)[2]);
        // A null input arrives as no items, so the server counts 0.
        Assert.Equal(0, k.Generic(null, out datos));
    }

    [Fact]
    public void EjecutarSQL()
    {
        var k = Conectar();
        k.AsignaEmpresa(new object[] { "EMP02" });
        object datos;
        string error;
        Assert.Equal(0, k.EjecutarSQL(new object[] { "SELECT 1" }, out datos, out error));
        Assert.Equal(new object[] { "EMP02", "SELECT 1" }, (object[])datos);
        Assert.Equal(1, k.EjecutarSQL(new object[] { "" }, out datos, out error));
        Assert.NotEmpty(error);
    }

    [Fact]
    public void LlamadasDePrograma()
    {
        var k = Conectar();
        object datos;
        k.BuscarPathProgramaArreglo(new object[] { "P1" }, "prm", "A", "ana", out datos);
        // The order is user code, user type, params, then the program list.
        Assert.Equal(new object[] { "ana", "A", "prm", "P1" }, (object[])datos);
        k.ActualizarSalidas("P1");
        Assert.Equal(3, k.GenerarRMT(new object[] { 1, 2, 3 }));
    }

    [Fact]
    public void EscriturasMidas()
    {
        Midas.IAppServer k = Conectar();
        object owner = null, prms = null;
        int errores, n;
        // The server returns null, which the client is expected to hand back as DBNull.Value.
        Assert.Equal(DBNull.Value, k.AS_ApplyUpdates("escritos", "r1\nr2", 0, out errores, ref owner));
        Assert.Equal(0, errores);
        // A byte[] delta is decoded as UTF-8 and appended, so the records read back are r1, r2,
        // r3.
        k.AS_ApplyUpdates("escritos", System.Text.Encoding.UTF8.GetBytes("r3"), 0, out errores, ref owner);
        Assert.Equal("r1\nr2\nr3", k.AS_GetRecords("escritos", -1, out n, 0, "", ref prms, ref owner));
        k.AS_Execute("escritos", "DELETE", ref prms, ref owner);
        // AS_Execute stores the command text in OwnerData, which comes back through ref.
        Assert.Equal("DELETE", owner);
    }

    [Fact]
    public void LecturasMidas()
    {
        Midas.IAppServer k = Conectar();
        object owner = null, prms = new object[] { "p" };
        int n;
        k.AS_ApplyUpdates("leidos", "a\nb\nc", 0, out n, ref owner);
        Assert.Contains("leidos", ((string)k.AS_GetProviderNames()).Split(';'));
        // Count 2 takes the first two of a, b, c, so n is 2. prms is expected back as an empty
        // string even though the server leaves Params alone.
        Assert.Equal("a\nb", k.AS_GetRecords("leidos", 2, out n, 0, "SELECT", ref prms, ref owner));
        Assert.Equal(2, n);
        Assert.Equal("", prms);
        // AS_GetParams answers with the provider's record count, 3 here.
        Assert.Equal(3, k.AS_GetParams("leidos", ref owner));
        Assert.Equal("x,y", k.AS_DataRequest("leidos", new object[] { "x", "y" }));
        Assert.Equal("fila", k.AS_RowRequest("leidos", "fila", 0, ref owner));
    }

    [Fact]
    public void ArgumentosDBNullYNullDeMidas()
    {
        Midas.IAppServer k = Conectar();
        object owner = null, prms = DBNull.Value;
        int n;
        k.AS_ApplyUpdates("nulos", "a", 0, out n, ref owner);
        // A null CommandText and DBNull Params are accepted, and Params again comes back as an
        // empty string.
        Assert.Equal("a", k.AS_GetRecords("nulos", -1, out n, 0, null, ref prms, ref owner));
        Assert.Equal("", prms);
        Assert.Equal("", k.AS_DataRequest("nulos", DBNull.Value));
    }

    [Fact]
    public void FallaDelServidorLlegaComoCOMException()
    {
        Midas.IAppServer k = Conectar();
        object owner = null, prms = null;
        int n;
        var ex = Assert.Throws<COMException>(() => k.AS_GetRecords("nadie", -1, out n, 0, "", ref prms, ref owner));
        // The FaultException text from the server's unknown-provider check arrives unchanged as
        // the COMException message.
        Assert.Equal("Proveedor desconocido: nadie", ex.Message);
    }

    [Fact]
    public void DisposeCierraElCanal()
    {
        var k = Conectar();
        k.Dispose();
        // After Dispose, any call is expected to fail as a COMException.
        Assert.Throws<COMException>(() => k.BuscarFechaServidor());
    }
}
