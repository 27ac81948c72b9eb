/*
 * Declares the COM-visible contract, under a fixed GUID, through which COM clients set the
 * application server address, log in, and call the remote generic, server date, output update,
 * program path, company, report and SQL operations of the implementing class.
 */
using System;
using System.Runtime.InteropServices;

namespace KEdCobjeBD
{
    [ComVisible(true)]
    [Guid("EB586B08-81B9-470A-89A0-E314ABA31456")]
    public interface IKEdCobje
    {
        void Set_Appserver(string host, string port);

        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        
        int Generic(object pDataIN, out object pDataOUT);

        DateTime BuscarFechaServidor();

        void ActualizarSalidas(string pStCodProg);

        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);

        int GenerarRMT(object pDataIN);

        void AsignaEmpresa(object pDataIN);

        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }
}
