// Does the desktop application's part: creates KNmDasig as the COM caller would and calls it.
// Usage: Example.exe HOST PORT USER PASSWORD
using System;
using KNmDasigBD;
class Example
{
    static void Main(string[] args)
    {
        // The one object is used three ways: as KNmDasig for Dispose, as IKNmDasig for login, SQL
        // and date calls, and as Midas.IAppServer for the AS_ provider calls.
        KNmDasig knm = new KNmDasig();
        IKNmDasig dasig = knm;
        Midas.IAppServer appServer = knm;
        // Host and port come from the first two arguments, and the address is set before any other
        // call, as the tests also do.
        dasig.Set_Appserver(args[0], args[1]);
        object dataOut; string error;
        int login = dasig.ProgramLogin(new object[] { args[2], args[3] }, out dataOut, out error);
        // A nonzero code means the login was refused, with the reason in error.
        if (login != 0) { Console.WriteLine("login refused: " + error); knm.Dispose(); return; }
        Console.WriteLine("login: " + ((object[])dataOut)[0]);

        // param is typed object because Midas.IAppServer passes Params as ref object; the tests
        // show a single value reaching the server as a one-element array.
        int recsOut; object param = args[2]; object ownerData = "example";
        Console.WriteLine("records: " + appServer.AS_GetRecords("clientes", -1, out recsOut, 0, "select * from clientes where usuario = :1", ref param, ref ownerData) + " (" + recsOut + ")");
        int errorCount;
        Console.WriteLine("updates: " + appServer.AS_ApplyUpdates("clientes", "delta " + args[2], 0, out errorCount, ref ownerData) + " (errors " + errorCount + ")");
        object sqlOut;
        int sql = dasig.EjecutarSQL(new object[] { "update clientes set activo = 1", args[2] }, out sqlOut, out error);
        Console.WriteLine("sql: " + sql + " " + string.Join(" | ", (object[])sqlOut) + " " + error);
        Console.WriteLine("server date: " + dasig.BuscarFechaServidor());
        knm.Dispose();
    }
}
