// Plays the Delphi client's part: creates KGdPemve and calls it through IKGdPemve and Midas.IAppServer.
// Usage: mono Cliente.exe host:port service user
using System;
using System.Linq;
using System.Runtime.InteropServices;
using KGdPemveBD;

class Program
{
    /// <summary>
    /// Formats a result for printing, recursing into nested object arrays as {a, b} and writing
    /// null as "null".
    /// </summary>
    static string Texto(object o)
    {
        var arr = o as object[];
        return arr != null ? "{" + string.Join(", ", arr.Select(Texto)) + "}" : o == null ? "null" : o.ToString();
    }

    /// <summary>
    /// Only COMException is caught, so a failing call prints its message and the later calls still
    /// run; any other exception ends the program.
    /// </summary>
    static void Llamar(string nombre, Func<object> llamada)
    {
        try { Console.WriteLine(nombre + ": " + Texto(llamada())); }
        catch (COMException ex) { Console.WriteLine(nombre + ": COMException " + ex.Message); }
    }

    static void Main(string[] args)
    {
        var kgd = new KGdPemve();
        IKGdPemve k = kgd;
        Midas.IAppServer app = kgd;
        // owner and prms are passed by ref to several AS_* calls, so a value set by one call is
        // seen by later ones; AS_Execute's change to owner is what its line prints.
        object datos, owner = null, prms = null;
        string error;
        int n;
        // args[0] is host:port and args[1] the service name, set before any call; args[2] is the
        // user name.
        k.Set_Appserver(args[0], args[1]);
        Llamar("ProgramLogin", () => k.ProgramLogin(new object[] { args[2] }, out datos, out error) + " " + Texto(datos) + " " + error);
        Llamar("AsignaEmpresa", () => { k.AsignaEmpresa(new object[] { "EMP01" }); return "ok"; });
        Llamar("BuscarFechaServidor", () => k.BuscarFechaServidor());
        Llamar("Generic", () => k.Generic(new object[] { "a", 1 }, out datos) + " " + Texto(datos));
        Llamar("EjecutarSQL", () => k.EjecutarSQL(new object[] { "SELECT 1" }, out datos, out error) + " " + Texto(datos) + " " + error);
        Llamar("BuscarPathProgramaArreglo", () => { k.BuscarPathProgramaArreglo(new object[] { "P1", "P2" }, "params", "A", args[2], out datos); return datos; });
        Llamar("ActualizarSalidas", () => { k.ActualizarSalidas("P1"); return "ok"; });
        Llamar("GenerarRMT", () => k.GenerarRMT(new object[] { "r1", "r2" }));
        // The delta holds two records, ana and luis, separated by a newline.
        Llamar("AS_ApplyUpdates", () => app.AS_ApplyUpdates("clientes", "ana\nluis", 0, out n, ref owner) + " errores " + n);
        Llamar("AS_GetProviderNames", () => app.AS_GetProviderNames());
        // Newlines in the returned records become | to keep the result on one line, followed by
        // the record count.
        Llamar("AS_GetRecords", () => app.AS_GetRecords("clientes", -1, out n, 0, "", ref prms, ref owner).ToString().Replace("\n", "|") + " (" + n + ")");
        Llamar("AS_GetParams", () => app.AS_GetParams("clientes", ref owner));
        Llamar("AS_DataRequest", () => app.AS_DataRequest("clientes", new object[] { "x", "y" }));
        Llamar("AS_RowRequest", () => app.AS_RowRequest("clientes", "fila", 0, ref owner));
        Llamar("AS_Execute", () => { app.AS_Execute("clientes", "DELETE", ref prms, ref owner); return owner; });
        // No call writes to this provider, so the stub server's fault is expected to show up here
        // as a COMException line.
        Llamar("AS_GetRecords", () => app.AS_GetRecords("nadie", -1, out n, 0, "", ref prms, ref owner));
        kgd.Dispose();
    }
}
