using System;
using System.IO;
using System.Web.Configuration;
using System.Web.Security;


using System.Data.SqlClient;
using System.Net.Mail;

//' *
//' * Clase:       clsMELVIFEN_Imp_Entidad_Negocio
//' * Descripción: Esta clase importa entidades de negocio para Wms
//' *              NOTA: La clase importa archivos xlsx, generados por Excel 2007
//' 
using System.Data.SqlClient;

using System.Xml.Xsl;
using System.Xml.XPath;

namespace Wms_Classes
{
    /// <summary>
    /// Imports business entities from an uploaded Excel file in one SQL transaction. Each data row
    /// runs sp_MELVIFEN_ImportacionEN. Each row's message is written into an extra column, and a
    /// failure rolls back every row and leaves a "log_" copy of the workbook.
    /// </summary>
    public class clsMELVIFEN_Imp_Entidad_Negocio : clsMELVIFEN_ClaseBase_Importacion // Herencia
    {
        public clsMELVIFEN_Imp_Entidad_Negocio()
        {
        }

        // Uso de Interface asincronía
        public bool importacionEntidad_Negocio(AjaxControlToolkit.AsyncFileUpload fuFile)
        {
            // La línea de inicio del archivo de Excel
            lineaInicial = 2;

            // La primera línea es el nombre de las columnas
            int nLinea;

            // Coloca la ruta del archivo si es que no se especificó
            if (carpetaGuardaArchivo == null || carpetaGuardaArchivo.Trim().Length == 0)
                carpetaGuardaArchivo = "c:" + Path.DirectorySeparatorChar + "tmp" + Path.DirectorySeparatorChar+ BaseDeDatos.Trim() + Path.DirectorySeparatorChar + "EntidadNegocio" + Path.DirectorySeparatorChar;

            // Crea el Directorio donde se guardará el archivo si no existe
            if (!creaRuta())
                return false;

            // Estructura que contienen la información de las columnas que se van a leer
            // Columna en el Excel | Parámetro del SP | Tipo de dato | Largo
            estructuraColumnaExcel = new colExcel[]{
                    new colExcel  ("", "")
                    ,new colExcel  ("ID Entidad Negocio Grupo", "@ImpEN_ID_EntidadNegocioGrupo", tipoDeDatos.tInt)
                    ,new colExcel  ("ID Entidad Negocio Tipo", "@ImpEN_ID_EntidadNegocioTipo", tipoDeDatos.tInt)
                    ,new colExcel  ("Referencia", "@ImpEN_Ene_Referencia")
                    ,new colExcel  ("RazonSocial", "@ImpEN_Ene_RazonSocial")
               };

            // La columna en la que se escribe el mensaje de error
            columnaEcribirError = estructuraColumnaExcel.Length;

            // Se guarda el nombre original del file
            fileName = Path.GetFileName(fuFile.FileName);

            // Coloca la ruta completa donde se guardará el archivo
            rutaGuardaArchivo = carpetaGuardaArchivo + fileName.Trim();

            // Crea variable para manejo de los datos del excel
            flxlPartidas = new FlexCel.XlsAdapter.XlsFile(true);

            // The error column equals the column map length. Here that is 5, one past the four
            // named entries, since entry 0 is blank. Nothing is saved or opened unless a file was
            // uploaded.
            if (fuFile.HasFile)
            {
                // Comienza transacción
                if (!BeginTransaction())
                {
                    generaResultado(1, "No fue posible iniciar una transacción en el servidor SQL. " + MensajeDeResultado);
                    return false;
                }

                // Valida si el archivo se importó anteriormente
                Sentencia = "EXEC sp_MELVIFEN_ImportacionEN_ArchivoProcesado @ImpEN_Archivo = " + (fileName == null || fileName.Trim().Length == 0 ? "NULL" : "'" + fileName.Trim().Replace("'", "''") + "'");
                // If the processed-file check fails, the upload is saved as "log_" plus its name.
                // The message goes in row lineaInicial - 1, the header row, and no data row is
                // read.
                if (!this.ExecConResultadoStd())
                {
                    // Guarda el archivo (reportado) con prefijo log_
                    fuFile.SaveAs(carpetaGuardaArchivo + "log_" + fileName.Trim());

                    // The message is written into the log copy, so the normal save path is not
                    // touched by a rejected file.
                    flxlPartidas.Open(carpetaGuardaArchivo + "log_" + fileName.Trim());
                    // Escribe el mensaje de Error
                    flxlPartidas.SetCellValue(lineaInicial - 1, columnaEcribirError, MensajeDeResultado);
                    // Una vez hecho esto guarda el archivo
                    flxlPartidas.Save(carpetaGuardaArchivo + "log_" + fileName.Trim());

                    // Deshace la transacción
                    this.Rollback();
                    return false;
                }

                // The workbook is reopened from disk in a new XlsFile. Any save or open error
                // rolls back first, so the transaction is not left open when the exception
                // propagates.
                try
                {
                    fuFile.SaveAs(rutaGuardaArchivo);
                    flxlPartidas = new FlexCel.XlsAdapter.XlsFile(true);
                    flxlPartidas.Open(rutaGuardaArchivo);
                }
                catch
                {
                    this.Rollback();
                    throw;
                }

                // The header check runs before any insert, so a wrong layout leaves the database
                // unchanged.
                if (!validaColumnas())
                {
                    this.Rollback();
                    this.generaResultado(1, this.errorDeValidacion);
                    return false;
                }

                // Recorre el archivo de Excel para insertar los datos
                for (nLinea = lineaInicial; nLinea <= flxlPartidas.RowCount; nLinea++)
                {
                    //Cuando el código de la columna 1 esté en blanco, sale del recorrido
                    if (flxlPartidas.GetCellValue(nLinea, 1) == null || flxlPartidas.GetCellValue(nLinea, 1).ToString().Trim().Length == 0)
                        break;

                    // Coloca la Sentencia para ejecutar el Procedimiento Almacenado
                    Sentencia = "EXEC sp_MELVIFEN_ImportacionEN " + generaParametros(nLinea);
                    if (Sentencia == "EXEC sp_MELVIFEN_ImportacionEN ")
                    {
                        this.Rollback();
                        this.generaResultado(1, "No hay datos que procesar.");
                        return false;
                    }
                    // These values are appended after the generated parameters, hence the leading
                    // commas. The line number lets the procedure's messages point back to the
                    // Excel row.
                    Sentencia += ", @ID_PersonaUsuario = " + this.ID_PersonaUsuario.ToString();
                    Sentencia += ", @ImpEN_Archivo = '" + fileName.Trim().Replace("'", "''") + "'";
                    Sentencia += ", @ImpEN_LineaExcel = " + nLinea.ToString();

                    // The message is written for both success and failure. This method saves the
                    // workbook only on failure, so success messages stay in memory.
                    if (ExecConResultadoStd())
                    {
                        // Escribe el mensaje en el Excel, el mensaje de Ok o Aviso
                        flxlPartidas.SetCellValue(nLinea, columnaEcribirError, MensajeDeResultado);
                    }
                    else
                    {
                        // Escribe el mensaje en el Excel, el mensaje de Error
                        flxlPartidas.SetCellValue(nLinea, columnaEcribirError, MensajeDeResultado);

                        // Guarda el archivo (reportado) con prefijo log_
                        flxlPartidas.Save(carpetaGuardaArchivo + "log_" + fileName.Trim());

                        // Registra el error antes del Rollback
                        this.generaResultado(1, "Error al procesar la linea " + nLinea.ToString() + " del archivo '" + fileName.Trim() + "': " + this.MensajeDeResultado);
                        this.generaResultado(1, this.MensajeDeResultado);

                        // The log file is saved before the rollback. The rollback undoes only
                        // database work, so the file stays on disk.
                        this.Rollback();
                        return false;
                    }
                } // Termina FOR de recorrer el Excel

                // Commit runs only after every row succeeded, so the import is all or nothing.
                this.Commit();
                return true;
            }
            else
            {
                // Without a file, no transaction is started and nothing is written to disk.
                this.generaResultado(1, "No hay ningún archivo para procesar.");
                return false;
            }
        }

        /// <summary>
        /// Same flow as importacionEntidad_Negocio, but with 36 named columns (error column 37)
        /// whose headers match the procedure field names. On success it also writes a summary to
        /// row 1 and saves the "log_" copy.
        /// </summary>
        public bool importacionEntidad_NegocioPRIDENOR_MC(AjaxControlToolkit.AsyncFileUpload fuFile)
        {
            // La línea de inicio del archivo de Excel
            lineaInicial = 2;

            // La primera línea es el nombre de las columnas
            int nLinea;

            // Coloca la ruta del archivo si es que no se especificó
            if (carpetaGuardaArchivo == null || carpetaGuardaArchivo.Trim().Length == 0)
                carpetaGuardaArchivo = "c:" + Path.DirectorySeparatorChar + "tmp" + Path.DirectorySeparatorChar+ BaseDeDatos.Trim() + Path.DirectorySeparatorChar + "EntidadNegocio" + Path.DirectorySeparatorChar;

            // Crea el Directorio donde se guardará el archivo si no existe
            if (!creaRuta())
                return false;

            // Estructura que contienen la información de las columnas que se van a leer
            // Columna en el Excel | Parámetro del SP | Tipo de dato | Largo
            estructuraColumnaExcel = new colExcel[]{
                    new colExcel  ("", "")
                    ,new colExcel  ("ID_EntidadNegocioGrupo", "@ImpEN_ID_EntidadNegocioGrupo", tipoDeDatos.tInt)
                  ,new colExcel  ("ID_EntidadNegocioTipo", "@ImpEN_ID_EntidadNegocioTipo", tipoDeDatos.tInt)
                  ,new colExcel  ("Ene_Referencia", "@ImpEN_Ene_Referencia")
                  ,new colExcel  ("Ene_RazonSocial", "@ImpEN_Ene_RazonSocial")
                  ,new colExcel  ("ID_EntidadNegocio", "@ImpEN_ID_EntidadNegocio", tipoDeDatos.tInt)
                  ,new colExcel  ("ID_EntidadNegocioPartner", "@ImpEN_ID_EntidadNegocioPartner", tipoDeDatos.tInt)
                  ,new colExcel  ("ID_EntidadNegocioPartnerDireccion", "@ImpEN_ID_EntidadNegocioPartnerDireccion", tipoDeDatos.tInt)
                  ,new colExcel  ("ID_Estatus", "@ImpEN_ID_Estatus", tipoDeDatos.tInt)
                  ,new colExcel  ("ID_Zona", "@ImpEN_ID_Zona", tipoDeDatos.tInt)
                  ,new colExcel  ("ID_Pais", "@ImpEN_ID_Pais")
                  ,new colExcel  ("ID_Estado", "@ImpEN_ID_Estado", tipoDeDatos.tInt)
                  ,new colExcel  ("ID_DelegacionMunicipio", "@ImpEN_ID_DelegacionMunicipio", tipoDeDatos.tInt)
                  ,new colExcel  ("ID_Colonia", "@ImpEN_ID_Colonia", tipoDeDatos.tInt)
                  ,new colExcel  ("End_Confirmado", "@ImpEN_End_Confirmado", tipoDeDatos.tInt)
                  ,new colExcel  ("End_Pais", "@ImpEN_End_Pais")
                  ,new colExcel  ("End_Estado", "@ImpEN_End_Estado")
                  ,new colExcel  ("End_Ciudad", "@ImpEN_End_Ciudad")
                  ,new colExcel  ("End_Colonia", "@ImpEN_End_Colonia")
                  ,new colExcel  ("End_Calle", "@ImpEN_End_Calle")
                  ,new colExcel  ("End_Numero", "@ImpEN_End_Numero")
                  ,new colExcel  ("End_CP", "@ImpEN_End_CP")
                  ,new colExcel  ("End_Telefono", "@ImpEN_End_Telefono")
                  ,new colExcel  ("End_Telefono2", "@ImpEN_End_Telefono2")
                  ,new colExcel  ("End_Telefono3", "@ImpEN_End_Telefono3")
                  ,new colExcel  ("End_NoCelular", "@ImpEN_End_NoCelular")
                  ,new colExcel  ("End_Fax", "@ImpEN_End_Fax")
                  ,new colExcel  ("End_Contacto", "@ImpEN_End_Contacto")
                  ,new colExcel  ("End_Contacto2", "@ImpEN_End_Contacto2")
                  ,new colExcel  ("End_Contacto3", "@ImpEN_End_Contacto3")
                  ,new colExcel  ("End_ContactoTerciado", "@ImpEN_End_ContactoTerciado")
                  ,new colExcel  ("End_Email", "@ImpEN_End_Email")
                  ,new colExcel  ("End_ForaneoLocal", "@ImpEN_End_ForaneoLocal", tipoDeDatos.tInt)
                  ,new colExcel  ("End_Referencia", "@ImpEN_End_Referencia")
                  ,new colExcel  ("End_Area", "@ImpEN_End_Area")
                  ,new colExcel  ("End_ZonaCliente", "@ImpEN_End_ZonaCliente")
                  ,new colExcel  ("End_InstruccionesEntrega", "@ImpEN_End_InstruccionesEntrega")
               };

            // La columna en la que se escribe el mensaje de error
            columnaEcribirError = estructuraColumnaExcel.Length;

            // Se guarda el nombre original del file
            fileName = Path.GetFileName(fuFile.FileName);

            // Coloca la ruta completa donde se guardará el archivo
            rutaGuardaArchivo = carpetaGuardaArchivo + fileName.Trim();

            // Crea variable para manejo de los datos del excel
            flxlPartidas = new FlexCel.XlsAdapter.XlsFile(true);

            if (fuFile.HasFile)
            {
                // Comienza transacción
                if (!BeginTransaction())
                {
                    generaResultado(1, "No fue posible iniciar una transacción en el servidor SQL. " + MensajeDeResultado);
                    return false;
                }

                // Valida si el archivo se importó anteriormente
                Sentencia = "EXEC sp_MELVIFEN_ImportacionEN_ArchivoProcesado @ImpEN_Archivo = " + (fileName == null || fileName.Trim().Length == 0 ? "NULL" : "'" + fileName.Trim().Replace("'", "''") + "'");
                if (!this.ExecConResultadoStd())
                {
                    // Guarda el archivo (reportado) con prefijo log_
                    fuFile.SaveAs(carpetaGuardaArchivo + "log_" + fileName.Trim());

                    // The rejection message goes to row 1, the header row, as in the other import.
                    flxlPartidas.Open(carpetaGuardaArchivo + "log_" + fileName.Trim());
                    // Escribe el mensaje de Error
                    flxlPartidas.SetCellValue(1, columnaEcribirError, MensajeDeResultado);
                    // Una vez hecho esto guarda el archivo
                    flxlPartidas.Save(carpetaGuardaArchivo + "log_" + fileName.Trim());

                    // Deshace la transacción
                    this.Rollback();
                    return false;
                }

                // The upload is saved and reopened from disk before the header check.
                fuFile.SaveAs(rutaGuardaArchivo);
                flxlPartidas = new FlexCel.XlsAdapter.XlsFile(true);
                flxlPartidas.Open(rutaGuardaArchivo);

                if (!validaColumnas())
                {
                    this.Rollback();
                    this.generaResultado(1, this.errorDeValidacion);
                    return false;
                }

                // Recorre el archivo de Excel para insertar los datos
                for (nLinea = lineaInicial; nLinea <= flxlPartidas.RowCount; nLinea++)
                {
                    //Cuando el código de la columna 1 esté en blanco, sale del recorrido
                    if (flxlPartidas.GetCellValue(nLinea, 1) == null || flxlPartidas.GetCellValue(nLinea, 1).ToString().Trim().Length == 0)
                        break;

                    // Coloca la Sentencia para ejecutar el Procedimiento Almacenado
                    Sentencia = "EXEC sp_MELVIFEN_ImportacionEN " + generaParametros(nLinea);
                    if (Sentencia == "EXEC sp_MELVIFEN_ImportacionEN ")
                    {
                        this.Rollback();
                        this.generaResultado(1, "No hay datos que procesar.");
                        return false;
                    }
                    Sentencia += ", @ID_PersonaUsuario = " + this.ID_PersonaUsuario.ToString();
                    Sentencia += ", @ImpEN_Archivo = '" + fileName.Trim().Replace("'", "''") + "'";
                    Sentencia += ", @ImpEN_LineaExcel = " + nLinea.ToString();

                    if (ExecConResultadoStd())
                    {
                        // Escribe el mensaje en el Excel, el mensaje de Ok o Aviso
                        flxlPartidas.SetCellValue(nLinea, columnaEcribirError, MensajeDeResultado);
                    }
                    else
                    {
                        // Escribe el mensaje en el Excel, el mensaje de Error
                        flxlPartidas.SetCellValue(nLinea, columnaEcribirError, MensajeDeResultado);

                        // Guarda el archivo (reportado) con prefijo log_
                        flxlPartidas.Save(carpetaGuardaArchivo + "log_" + fileName.Trim());

                        // Registra el error antes del Rollback
                        this.generaResultado(1, "Error al procesar la linea " + nLinea.ToString() + " del archivo '" + fileName.Trim() + "': " + this.MensajeDeResultado);
                        this.generaResultado(1, this.MensajeDeResultado);

                        this.Rollback();
                        return false;
                    }
                } // Termina FOR de recorrer el Excel
                // The last message returned by the procedure goes into row 1 of the error column.
                // The log copy is saved before Commit, so a failed save skips the commit.
                flxlPartidas.SetCellValue(1, columnaEcribirError, MensajeDeResultado);
                flxlPartidas.Save(carpetaGuardaArchivo + "log_" + fileName.Trim());
                this.Commit();

                return true;
            }
            else
            {
                this.generaResultado(1, "No hay ningún archivo para procesar.");
                return false;
            }
        }
    }
}
