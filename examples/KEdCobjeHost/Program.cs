// Does the Kactus Delphi client's part: loads KEdCobje, logs in and calls it as its Midas IAppServer.
using System;
using System.Text;
using KEdCobjeBD;

namespace KEdCobjeHost
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            KEdCobje kedcobje = new KEdCobje();
            // args[0] and args[1] are host and port, as the tests pass them; args[2] and args[3]
            // form the ProgramLogin input array; fewer than four arguments throw
            // IndexOutOfRangeException.
            kedcobje.Set_Appserver(args[0], args[1]);

            object datos;
            string error;
            int login = kedcobje.ProgramLogin(new object[] { args[2], args[3] }, out datos, out error);
            Console.WriteLine("ProgramLogin: {0} {1}", login, error);
            // A nonzero result means the login failed; the object is still disposed before
            // leaving.
            if (login != 0)
            {
                kedcobje.Dispose();
                return;
            }

            Midas.IAppServer appServer = kedcobje;
            object ownerData = null;
            object parametros = DBNull.Value;
            int errores, registros;
            object aplicado = appServer.AS_ApplyUpdates("dspEmpleados", Encoding.UTF8.GetBytes("paquete de prueba"), 0, out errores, ref ownerData);
            // A DBNull result is printed by name, since DBNull formats as an empty string.
            Console.WriteLine("AS_ApplyUpdates: {0}, {1} errores", aplicado is DBNull ? "DBNull" : aplicado, errores);
            // The cast throws InvalidCastException unless the server returns a byte array.
            byte[] paquete = (byte[])appServer.AS_GetRecords("dspEmpleados", -1, out registros, 0, "", ref parametros, ref ownerData);
            Console.WriteLine("AS_GetRecords: {0}", Encoding.UTF8.GetString(paquete));

            Console.WriteLine("BuscarFechaServidor: {0}", kedcobje.BuscarFechaServidor());
            kedcobje.Dispose();
        }
    }
}
