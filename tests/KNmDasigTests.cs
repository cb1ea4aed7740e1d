// Each test hosts the application-server stand-in on a free localhost port and drives a real
// KNmDasig against it, logged in as "ana".
using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using AppServer;
using KNmDasigBD;
using Xunit;
/// <summary>
/// xUnit builds a new instance for each test and calls Dispose after it, so every test gets its own
/// server host, its own KNmDasig and a fresh login.
/// </summary>
public class KNmDasigTests : IDisposable
{
    readonly string port;
    ServiceHost host;
    readonly KNmDasig knm = new KNmDasig();
    /// <summary>
    /// ownerData starts as "od", and each AS_ call replaces it with the server's echo, so calls
    /// chained in one test stack prefixes, for example "AS_RowRequest:AS_GetParams:od".
    /// </summary>
    object dataOut, ownerData = "od";
    string error;
    int n;

    public KNmDasigTests()
    {
        // Binding to port 0 lets the system choose a free port; the listener is stopped at once so
        // the server host can bind that port.
        TcpListener libre = new TcpListener(IPAddress.Loopback, 0);
        libre.Start();
        port = ((IPEndPoint)libre.LocalEndpoint).Port.ToString();
        libre.Stop();
        host = ServidorAplicacion.Abrir(port);
        knm.Set_Appserver("localhost", port);
        // Logging in here makes every test start with a session for "ana"; dataOut and error still
        // hold that login's result when a test begins.
        Login("ana");
    }

    public void Dispose() { knm.Dispose(); host.Abort(); }

    /// <summary>
    /// The password is always "clave"; only the user name varies between tests.
    /// </summary>
    int Login(string user) { return knm.ProgramLogin(new object[] { user, "clave" }, out dataOut, out error); }

    /// <summary>
    /// Aborting and reopening the host drops the per-session server state, so the next call arrives
    /// on a session with no user or company. Tests use this to stand for a lost session.
    /// </summary>
    void Reiniciar() { host.Abort(); host = ServidorAplicacion.Abrir(port); }

    /// <summary>
    /// param is a by-value copy, so the rewrite KNmDasig makes through ref is never seen by the
    /// caller.
    /// </summary>
    object GetRecords(object param, string commandText = "select 1")
    {
        return knm.AS_GetRecords("clientes", -1, out n, 0, commandText, ref param, ref ownerData);
    }

    [Fact]
    public void SetAppserverBuildsANewChannel()
    {
        Reiniciar();
        knm.Set_Appserver("localhost", port);
        Assert.Equal(0, Login("bea"));
        Assert.Equal(new object[] { "user bea" }, dataOut);
    }

    [Fact]
    public void ProgramLoginReturnsTheServersAnswer()
    {
        Assert.Equal(new object[] { "user ana" }, dataOut);
        Assert.Equal("", error);
        Assert.Equal(1, Login(""));
        Assert.Equal("ProgramLogin: empty user name", error);
    }

    [Fact]
    public void GetRecordsWrapsParamsAndClearsThem()
    {
        object param = 7;
        // A null command text leaves two spaces after "clientes", the single value 7 arrives
        // wrapped as [7], and the company is empty because AsignaEmpresa was not called.
        Assert.Equal("clientes  [7] company  user ana", knm.AS_GetRecords("clientes", -1, out n, 0, null, ref param, ref ownerData));
        Assert.Equal("", param);
        Assert.Equal("AS_GetRecords:od", ownerData);
        // DBNull is expected to arrive as a one-element array holding an empty string: the server
        // prints it as "[]" and reports its length, hence n is 1.
        Assert.Equal("clientes select 1 [] company  user ana", GetRecords(DBNull.Value));
        Assert.Equal(1, n);
        Assert.Equal("clientes select 1 [a,b] company  user ana", GetRecords(new object[] { "a", "b" }));
    }

    [Fact]
    public void ApplyUpdatesReturnsCountsAndDBNullForNull()
    {
        int errorCount;
        Assert.Equal("clientes:delta", knm.AS_ApplyUpdates("clientes", "delta", 3, out errorCount, ref ownerData));
        Assert.Equal(3, errorCount);
        Assert.Equal("AS_ApplyUpdates:od", ownerData);
        // The server echoes null for a null delta, and the test expects KNmDasig to hand that back
        // as DBNull.Value.
        Assert.Equal(DBNull.Value, knm.AS_ApplyUpdates("clientes", null, 0, out errorCount, ref ownerData));
    }

    [Fact]
    public void DataRequestSendsDBNullAsEmptyAndRefusesNonArrays()
    {
        Assert.Equal("clientes:[]", knm.AS_DataRequest("clientes", DBNull.Value));
        Assert.Equal("clientes:[x]", knm.AS_DataRequest("clientes", new object[] { "x" }));
        // A plain string is not accepted as Data; the expected COMException message carries the
        // name of the underlying cast failure.
        Assert.Contains("InvalidCastException", Assert.Throws<COMException>(() => knm.AS_DataRequest("clientes", "x")).Message);
    }

    [Fact]
    public void GetProviderNamesPassesTheServersAnswer()
    {
        // The server lists only providers used earlier in the session, so a GetRecords call first
        // registers "clientes".
        GetRecords("x");
        Assert.Equal("clientes", knm.AS_GetProviderNames());
    }

    [Fact]
    public void GetParamsAndRowRequestReturnOwnerData()
    {
        Assert.Equal("params clientes", knm.AS_GetParams("clientes", ref ownerData));
        Assert.Equal("AS_GetParams:od", ownerData);
        Assert.Equal("clientes 2:row", knm.AS_RowRequest("clientes", "row", 2, ref ownerData));
        Assert.Equal("AS_RowRequest:AS_GetParams:od", ownerData);
    }

    [Fact]
    public void ExecuteReturnsParamsAndOwnerData()
    {
        object param = 5;
        knm.AS_Execute("clientes", "borrar", ref param, ref ownerData);
        Assert.Equal("borrar:5", param);
        Assert.Equal("AS_Execute:od", ownerData);
    }

    [Fact]
    public void GenericSendsDBNullAsEmpty()
    {
        // Same DBNull rule as GetRecords: one empty-string element, so the echoed count is 1.
        Assert.Equal(1, knm.Generic(DBNull.Value, out dataOut));
        Assert.Equal(new object[] { "" }, dataOut);
    }

    [Fact]
    public void BuscarFechaServidorGivesTheServersClock()
    {
        // Server and test share one machine, so the two clocks differ by far less than a minute.
        Assert.True(Math.Abs((knm.BuscarFechaServidor() - DateTime.Now).TotalMinutes) < 1);
    }

    [Fact]
    public void ActualizarSalidasReachesTheServerAndFaultsBecomeCOMErrors()
    {
        knm.ActualizarSalidas("P01");
        // The server's fault text is expected to become the COMException message unchanged.
        Assert.Equal("ActualizarSalidas: empty program code", Assert.Throws<COMException>(() => knm.ActualizarSalidas("")).Message);
    }

    [Fact]
    public void BuscarPathProgramaArregloReturnsThePaths()
    {
        knm.BuscarPathProgramaArreglo(new object[] { "P01", "P02" }, "p", "T", "ana", out dataOut);
        Assert.Equal(new object[] { "ana/T/P01?p", "ana/T/P02?p" }, dataOut);
    }

    [Fact]
    public void GenerarRMTReturnsTheServersNumber()
    {
        Assert.Equal(3, knm.GenerarRMT(new object[] { "a", "b", "c" }));
    }

    [Fact]
    public void AsignaEmpresaSetsTheSessionsCompany()
    {
        knm.AsignaEmpresa(new object[] { "ACME" });
        // The company set here shows up in later GetRecords answers within the same session.
        Assert.Equal("clientes select 1 [x] company ACME user ana", GetRecords("x"));
    }

    [Fact]
    public void EjecutarSQLReturnsCodeOutputAndError()
    {
        Assert.Equal(1, knm.EjecutarSQL(new object[] { "select 1" }, out dataOut, out error));
        Assert.Equal(new object[] { "user ana", "select 1" }, dataOut);
        Assert.Equal("", error);
    }

    [Fact]
    public void DisposeClosesTheChannel()
    {
        knm.Dispose();
        // Once disposed, calls fail with a COMException naming ObjectDisposedException; the
        // fixture's Dispose then disposes knm a second time.
        Assert.Contains("ObjectDisposedException", Assert.Throws<COMException>(() => knm.GenerarRMT(new object[0])).Message);
    }

    [Fact]
    public void GetRecordsAndEjecutarSQLReconnectWithTheStoredLogin()
    {
        // The server refuses any call before a login, so these answers succeeding as "ana" after
        // each restart mean KNmDasig logged in again with the stored credentials.
        Reiniciar();
        Assert.Equal("clientes select 1 [x] company  user ana", GetRecords("x"));
        Reiniciar();
        Assert.Equal(1, knm.EjecutarSQL(new object[] { "select 1" }, out dataOut, out error));
        Assert.Equal(new object[] { "user ana", "select 1" }, dataOut);
    }

    [Fact]
    public void CallsThatDoNotReconnectReportInactivity()
    {
        Reiniciar();
        // Generic is expected not to log in again: it fails with the exception type name joined
        // directly to the inactivity text.
        Assert.Equal("System.TimeoutExceptionEl tiempo de inactividad ha sido superado, por favor ingrese nuevamente", Assert.Throws<COMException>(() => knm.Generic(DBNull.Value, out dataOut)).Message);
    }

    [Fact]
    public void RefusedReplayedLoginRaisesTheServersError()
    {
        // The refused login with an empty name is the one replayed after the restart, so the
        // server's refusal text surfaces through GetRecords.
        Login("");
        Reiniciar();
        Assert.Equal("ProgramLogin: empty user name", Assert.Throws<COMException>(() => GetRecords("x")).Message);
    }

    [Fact]
    public void ProgramLoginOnALostSessionReturnsZeroWithTheMessage()
    {
        Reiniciar();
        // After a lost session ProgramLogin still returns 0, but the expectation is that error
        // carries a message.
        Assert.Equal(0, Login("ana"));
        Assert.NotEmpty(error);
    }

    [Fact]
    public void DisposeAfterALostSessionDoesNotThrow()
    {
        Reiniciar();
        // The fixture's Dispose runs again after this one, so the test also covers a second
        // Dispose.
        knm.Dispose();
    }
}
