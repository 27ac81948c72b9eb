// Stand-in for the Kactus application server: each answer is computed from the call's
// arguments and from the session's earlier calls.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.ServiceModel;
using KEdCobjeBD.ServiceReference;

namespace KactusAppServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class KactusAppService : IKEdCobjeWCF
    {
        static readonly ConcurrentDictionary<string, object> paquetes = new ConcurrentDictionary<string, object>();
        static readonly ConcurrentDictionary<string, string> comandos = new ConcurrentDictionary<string, string>();

        string usuario;
        string empresa;

        void Llamada(string nombre)
        {
            Console.WriteLine("{0} ({1})", nombre, usuario ?? "sin sesion");
            if (usuario == null)
            {
                throw new FaultException(nombre + ": se requiere iniciar sesion (ProgramLogin)");
            }
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            string user = pDataIN != null && pDataIN.Length > 0 ? pDataIN[0] as string : null;
            Console.WriteLine("ProgramLogin ({0})", user);
            pDataOUT = new object[0];
            if (string.IsNullOrEmpty(user))
            {
                pStError = "Usuario no indicado";
                return 1;
            }
            usuario = user;
            pDataOUT = new object[] { user };
            pStError = "";
            return 0;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Llamada("AS_ApplyUpdates");
            paquetes[ProviderName] = Delta;
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Llamada("AS_GetRecords");
            object paquete;
            if (!paquetes.TryGetValue(ProviderName, out paquete))
            {
                throw new FaultException("Proveedor desconocido: " + ProviderName);
            }
            RecsOut = 1;
            return paquete;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Llamada("AS_DataRequest");
            return Data[0];
        }

        public object AS_GetProviderNames()
        {
            Llamada("AS_GetProviderNames");
            return string.Join(",", paquetes.Keys.OrderBy(k => k));
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Llamada("AS_GetParams");
            string comando;
            return comandos.TryGetValue(ProviderName, out comando) ? comando : null;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Llamada("AS_RowRequest");
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Llamada("AS_Execute");
            comandos[ProviderName] = CommandText;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Llamada("Generic");
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Llamada("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Llamada("ActualizarSalidas");
            Console.WriteLine("  salidas de {0} actualizadas por {1}", pStCodProg, usuario);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Llamada("BuscarPathProgramaArreglo");
            pDataOUT = pArrPrograma.Select(p => (object)(pStTipUsua + "/" + pStCodUsua + "/" + p + "?" + pStParams)).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Llamada("GenerarRMT");
            Console.WriteLine("  RMT de {0} elementos generado por {1}", pDataIN.Length, usuario);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Llamada("AsignaEmpresa");
            empresa = pDataIN[0] as string;
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Llamada("EjecutarSQL");
            string sql = pDataIN[0] as string;
            pDataOUT = new object[0];
            if (string.IsNullOrEmpty(sql))
            {
                pStError = "Sentencia SQL vacia";
                return 1;
            }
            pDataOUT = new object[] { sql, usuario, empresa };
            pStError = "";
            return 0;
        }
    }
}
