// Plays the desktop program's part: Example.exe <host> <port> <user> <provider>
using System;
using KBpRacevBD;

namespace Example
{
    static class Program
    {
        static void Main(string[] args)
        {
            KBpRacev racev = new KBpRacev();
            racev.Set_Appserver(args[0], args[1]);
            object dataOut;
            string txtError;
            // A result of 1 means the login was refused: txtError holds the reason and nothing
            // else is called.
            if (racev.ProgramLogin(new object[] { args[2] }, out dataOut, out txtError) == 1)
            {
                Console.WriteLine(txtError);
                return;
            }
            Console.WriteLine("Proveedores: " + racev.AS_GetProviderNames());
            int recsOut;
            object parametros = DBNull.Value;
            object ownerData = "";
            Console.WriteLine("AS_GetRecords: " + racev.AS_GetRecords(args[3], -1, out recsOut, 0, null, ref parametros, ref ownerData));
            Console.WriteLine("Fecha del servidor: " + racev.BuscarFechaServidor());
            // After Dispose the channel is closed, and later calls throw instead of reconnecting.
            racev.Dispose();
        }
    }
}
