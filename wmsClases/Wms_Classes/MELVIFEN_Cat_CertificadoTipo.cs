/*
 * Queries certificate types with sp_MELVIFEN_ConsultaCertificadosTipo, adding optional id and
 * description filters taken from the object passed in. The database comes from this instance's
 * BasedeDatos, not from the argument.
 */
using System;
using System.Data;
using System.Web;
namespace Wms_Classes
{
   public class clsMELVIFEN_Cat_CertificadoTipo
    {
       DataAccess loData = new DataAccess();
       DataSet dsCertificado = new DataSet();

        public DataSet CargaCertificado(clsMELVIFEN_Cat_CertificadoTipo objCertificado)
         {
             loData.DataBase = BasedeDatos;

            // string.Format writes null arguments as empty text, so each filter appears only when
            // present. Id 5 with description Piel gives @ID_CertificadoTipo = 5,@Crt_Descripcion =
            // 'Piel', and a description alone gives @Crt_Descripcion = 'Piel'. A null or
            // non-positive id is left out, because comparing a null int? with > 0 is false.
            if ( objCertificado != null)
                loData.Sentencia = string.Format("sp_MELVIFEN_ConsultaCertificadosTipo {0}{1}{2}", (objCertificado.ID_Certificado > 0 && objCertificado.ID_Certificado != null ? "@ID_CertificadoTipo = " + objCertificado.ID_Certificado.ToString().Trim() : null),
                                                                                                (objCertificado.ID_Certificado > 0 && !string.IsNullOrEmpty(objCertificado.Descripcion) ? "," : null),
                                                                                                (!string.IsNullOrEmpty(objCertificado.Descripcion) ? "@Crt_Descripcion = '" + objCertificado.Descripcion.Trim().Replace("'", "''") + "'" : null));
            else
                loData.Sentencia = "sp_MELVIFEN_ConsultaCertificadosTipo ";

                loData.GetData(ref dsCertificado);
                 
            // A null argument sends the procedure name with no filters, and the shared
            // dsCertificado field is returned either way.
            return dsCertificado;

         }

        public int? ID_Certificado { get; set; }
        public string Descripcion { get; set; }
        public string BasedeDatos { get; set; }
        private string StringConnection { get; set; }
    }
}
