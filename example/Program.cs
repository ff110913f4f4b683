// Plays a calling program's part: mono Example.exe USER PASSWORD, against the stand-in of the
// application server started at net.tcp://localhost:8731/KSoCompaWCF/NOMINA.
using System;
using KSoCompaBD;

class Program
{
    static void Main(string[] args)
    {
        KSoCompa appServer = new KSoCompa();
        // The tests' fixture comment ties an endpoint name and the program code NOMINA to the
        // server's address.
        appServer.Set_Appserver("KACTUS", "NOMINA");

        object login = new object[] { args[0], "1", "NOMINA", args[1], "Example", Environment.MachineName, "" };
        object user;
        string error;
        // Any non-zero result is a refusal, and error then holds the server's text.
        if (appServer.ProgramLogin(login, out user, out error) != 0)
        {
            Console.WriteLine("Login failed: " + error);
            appServer.Dispose();
            return;
        }
        Console.WriteLine("Logged in: " + string.Join(", ", (object[])user));
        Console.WriteLine("Server date: " + appServer.BuscarFechaServidor());

        object sqlResult;
        appServer.EjecutarSQL(new object[] { -1, "SELECT", "SELECT * FROM EMPLEADOS" }, out sqlResult, out error);
        Console.WriteLine("EjecutarSQL: " + string.Join(", ", (object[])sqlResult));

        int errorCount;
        object ownerData = "";
        object parameters = DBNull.Value;
        int recsOut;
        appServer.AS_ApplyUpdates("EMPLEADOS", "1001;Ana", 0, out errorCount, ref ownerData);
        // A count of -1 takes every record of EMPLEADOS, returned as one string joined by line
        // breaks.
        object records = appServer.AS_GetRecords("EMPLEADOS", -1, out recsOut, 0, "", ref parameters, ref ownerData);
        Console.WriteLine("AS_GetRecords (" + recsOut + "): " + records);

        appServer.Dispose();
    }
}
