using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using KSoCompaBD;
using KSoCompaWCF;
using Xunit;

// Hosts the stand-in of the application server in the test process, at the address that the
// endpoint TESTS of App.config and the program code NOMINA give.
public class ServerFixture : IDisposable
{
    const string Address = "net.tcp://localhost:8732/KSoCompaWCF/NOMINA";

    /// <summary>
    /// The host opens as the fixture is built, before any test of the class runs.
    /// </summary>
    public ServiceHost Host = Program.Host(Address);

    // Drops every session, as a restart of the application server does.
    public void Restart()
    {
        // Abort, not Close, ends open sessions at once, so the clients' channels still point at
        // sessions the new host doesn't know.
        Host.Abort();
        Host = Program.Host(Address);
    }

    public void Dispose()
    {
        Host.Abort();
    }
}

public class KSoCompaTests : IClassFixture<ServerFixture>
{
    readonly ServerFixture server;

    public KSoCompaTests(ServerFixture server)
    {
        this.server = server;
    }

    static KSoCompa Connect()
    {
        KSoCompa appServer = new KSoCompa();
        appServer.Set_Appserver("TESTS", "NOMINA");
        return appServer;
    }

    static int Login(KSoCompa appServer, string password, out object user, out string error)
    {
        return appServer.ProgramLogin(new object[] { "ADMIN", "1", "NOMINA", password, "Tests", "PC01", "" }, out user, out error);
    }

    static KSoCompa LoggedIn()
    {
        KSoCompa appServer = Connect();
        object user;
        string error;
        Assert.Equal(0, Login(appServer, "secreto", out user, out error));
        return appServer;
    }

    [Fact]
    public void ProgramLogin_returns_the_user_data_or_the_servers_refusal()
    {
        object user;
        string error;
        Assert.Equal(0, Login(Connect(), "secreto", out user, out error));
        Assert.Equal(new object[] { "ADMIN", "U", "PC01" }, (object[])user);

        Assert.Equal(1, Login(Connect(), "", out user, out error));
        Assert.Equal("Usuario o clave vacíos", error);

        // The login can't answer within the binding's timeout, and the test expects a 1 rather
        // than an exception. The finally block puts the shared Delay back, or the other tests
        // would time out too.
        KSoCompaService.Delay = 3000;
        try
        {
            Assert.Equal(1, Login(Connect(), "secreto", out user, out error));
        }
        finally
        {
            KSoCompaService.Delay = 0;
        }
    }

    [Fact]
    public void Records_applied_come_back_with_their_count()
    {
        KSoCompa appServer = LoggedIn();
        int errorCount, recsOut;
        object ownerData = "", parameters = new object[] { "x" };
        appServer.AS_ApplyUpdates("CARGOS", "1;Jefe", 0, out errorCount, ref ownerData);
        appServer.AS_ApplyUpdates("CARGOS", "2;Analista", 0, out errorCount, ref ownerData);

        // The ref Params went out as an object[] and are expected back as an empty string.
        Assert.Equal("1;Jefe\n2;Analista", appServer.AS_GetRecords("CARGOS", -1, out recsOut, 0, null, ref parameters, ref ownerData));
        Assert.Equal(2, recsOut);
        Assert.Equal("", parameters);
        // Row is a zero-based index into the provider's list, so 1 picks the second record.
        Assert.Equal("2;Analista", appServer.AS_RowRequest("CARGOS", 1, 0, ref ownerData));
        // Other tests add providers to the same shared dictionary, so only membership is checked.
        Assert.Contains("CARGOS", ((string)appServer.AS_GetProviderNames()).Split('\n'));

        // The server applies this delta only after the call has timed out and logged in again.
        KSoCompaService.Delay = 3000;
        // Delay drops to 0 after one second, so a later login or call doesn't wait.
        Task.Delay(1000).ContinueWith(t => KSoCompaService.Delay = 0);
        COMException lost = Assert.Throws<COMException>(() => appServer.AS_ApplyUpdates("CARGOS", "3;Auxiliar", 0, out errorCount, ref ownerData));
        // The message is TimeoutException's full type name with the inactivity text appended, with
        // no separator.
        Assert.Equal(typeof(TimeoutException).FullName + "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente", lost.Message);
        // This gives the server's delayed call time to end its 3000 ms wait and add the record
        // before it is read.
        Thread.Sleep(2000);
        Assert.Equal("1;Jefe\n2;Analista\n3;Auxiliar", appServer.AS_GetRecords("CARGOS", -1, out recsOut, 0, null, ref parameters, ref ownerData));
    }

    [Fact]
    public void Provider_requests_answer_from_their_input_and_session()
    {
        KSoCompa appServer = LoggedIn();
        object ownerData = "dueño", parameters = "p1";
        // Answer flattens the object[] into its own arguments, so "a" and 7 sit between the
        // provider and the session's ADMIN and 1.
        Assert.Equal("AREAS|a|7|ADMIN|1", appServer.AS_DataRequest("AREAS", new object[] { "a", 7 }));
        Assert.Equal("AREAS|dueño|ADMIN|1", appServer.AS_GetParams("AREAS", ref ownerData));
        appServer.AS_Execute("AREAS", "UPDATE", ref parameters, ref ownerData);
        Assert.Equal("AREAS|UPDATE|p1|ADMIN|1", parameters);
    }

    [Fact]
    public void General_calls_answer_from_their_input_and_session()
    {
        KSoCompa appServer = LoggedIn();
        object output;
        string error;
        // Generic returns the input's length, 2, while its output adds the user and company.
        Assert.Equal(2, appServer.Generic(new object[] { "g", 3 }, out output));
        Assert.Equal(new object[] { "g", 3, "ADMIN", "1" }, (object[])output);
        Assert.InRange(appServer.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        appServer.BuscarPathProgramaArreglo(new object[] { "NOMINA" }, "q", "U", "ADMIN", out output);
        Assert.Equal(new object[] { "NOMINA", "q", "U", "ADMIN", "ADMIN", "1" }, (object[])output);
        // Three inputs plus user and company give 5.
        Assert.Equal(5, appServer.GenerarRMT(new object[] { "r", "s", "t" }));
        Assert.Equal(0, appServer.EnviaCorreo(new object[] { "a@b.co" }, out output, out error));
        Assert.Equal(new object[] { "a@b.co", "ADMIN", "1" }, (object[])output);

        // AsignaEmpresa replaces the session's company, which is why the SQL answer below ends
        // with "9" instead of "1".
        appServer.AsignaEmpresa(new object[] { "9" });
        Assert.Equal(0, appServer.EjecutarSQL(new object[] { -1, "SELECT", "SELECT 1" }, out output, out error));
        Assert.Equal(new object[] { -1, "SELECT", "SELECT 1", "ADMIN", "9" }, (object[])output);
    }

    [Fact]
    public void ActualizarSalidas_logs_out_and_the_servers_fault_comes_back_as_COMException()
    {
        KSoCompa appServer = LoggedIn();
        appServer.ActualizarSalidas("NOMINA");
        object output;
        COMException fault = Assert.Throws<COMException>(() => appServer.Generic(new object[] { "g" }, out output));
        Assert.Equal("No hay una sesión iniciada", fault.Message);
    }

    [Fact]
    public void Dispose_closes_the_channel()
    {
        KSoCompa appServer = LoggedIn();
        appServer.Dispose();
        object output;
        Assert.Throws<COMException>(() => appServer.Generic(new object[] { "g" }, out output));
    }

    [Fact]
    public void After_a_server_restart_the_reconnecting_calls_log_in_again_and_retry_a_read()
    {
        // Three clients, each with its own session, so that each call below meets the restart as
        // its first call.
        KSoCompa records = LoggedIn(), execute = LoggedIn(), sql = LoggedIn();
        server.Restart();

        int count;
        object ownerData = "", parameters = "";
        // A read is expected to succeed right after the restart, with no exception reaching the
        // caller.
        records.AS_GetRecords("PUESTOS", -1, out count, 0, "", ref parameters, ref ownerData);
        object output;
        string error;
        Assert.Equal(0, sql.EjecutarSQL(new object[] { -1, "SELECT", "SELECT 1" }, out output, out error));
        // The trailing "1" shows that the new session was logged in with the original login data.
        Assert.Equal(new object[] { -1, "SELECT", "SELECT 1", "ADMIN", "1" }, (object[])output);

        object[] update = { -1, "EXECUTE", "UPDATE PUESTOS SET SUELDO = 0" };
        // An EXECUTE statement is expected to fail on its first call after the restart. A second
        // call on the same object then succeeds.
        Assert.Throws<COMException>(() => execute.EjecutarSQL(update, out output, out error));
        Assert.Equal(0, execute.EjecutarSQL(update, out output, out error));
    }

    [Fact]
    public void A_refused_relogin_ends_in_COMException_with_the_servers_text()
    {
        KSoCompa appServer = Connect();
        object user;
        string error;
        Assert.Equal(1, Login(appServer, "", out user, out error));
        // The failed login's data is what the next call replays after the restart. The server
        // refuses it again, and its text becomes the COMException message.
        server.Restart();

        int recsOut;
        object ownerData = "", parameters = "";
        COMException refused = Assert.Throws<COMException>(() => appServer.AS_GetRecords("PUESTOS", -1, out recsOut, 0, "", ref parameters, ref ownerData));
        Assert.Equal("Usuario o clave vacíos", refused.Message);
    }

    [Fact]
    public void A_timeout_of_a_call_that_does_not_reconnect_reports_the_inactivity_message()
    {
        KSoCompa appServer = LoggedIn();
        // AS_DataRequest is expected to report the timeout with the same message as the
        // reconnecting calls.
        KSoCompaService.Delay = 3000;
        try
        {
            COMException timeout = Assert.Throws<COMException>(() => appServer.AS_DataRequest("AREAS", new object[] { "a" }));
            Assert.Equal(typeof(TimeoutException).FullName + "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente", timeout.Message);
        }
        finally
        {
            KSoCompaService.Delay = 0;
        }
    }

    [Fact]
    public void DBNull_arguments_go_out_as_an_empty_string_and_a_null_result_comes_back_as_DBNull()
    {
        KSoCompa appServer = LoggedIn();
        int recsOut, errorCount;
        object ownerData = "", parameters = DBNull.Value, output;
        appServer.AS_GetRecords("FONDOS", -1, out recsOut, 0, null, ref parameters, ref ownerData);
        Assert.Equal("", parameters);
        // The DBNull travels as an empty string, which leaves an empty field between the two bars.
        Assert.Equal("FONDOS||ADMIN|1", appServer.AS_DataRequest("FONDOS", DBNull.Value));
        appServer.Generic(DBNull.Value, out output);
        // Answer wraps the non-array empty string as one element ahead of the user and company.
        Assert.Equal(new object[] { "", "ADMIN", "1" }, (object[])output);
        Assert.Equal(DBNull.Value, appServer.AS_ApplyUpdates("FONDOS", "f", 0, out errorCount, ref ownerData));
    }
}
