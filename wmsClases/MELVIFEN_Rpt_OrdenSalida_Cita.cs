using System;
using System.IO;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using ICSharpCode.SharpZipLib.Zip;

/// <summary>
/// Clase para generar los datos para el layout de las citas. 
/// </summary>
public class clsMELVIFEN_Rpt_OrdenSalida_Cita : clsMELVIFEN_ClaseBase
{

    /// <summary>
    /// Constructor de la clase.
    /// </summary>
    public clsMELVIFEN_Rpt_OrdenSalida_Cita()
    {
    }


    /// <summary>
    /// Metodo que contiene la generacion de archivos de citas. 
    /// </summary>
    /// <returns></returns>
    public bool generaArchivoDeCita()
    {

        bool resultadoProceso = false;


        //obteniendo fecha y hora.
        FechaHoraActual = ServerGetDate();
        if (obtenerListadoSecciones() == false)
            return resultadoProceso;

        if (generaArchivos() == false)
            return resultadoProceso;

        if (comprimeArchivos() == false)
            return resultadoProceso;

        // Deletion comes after compression, so the text files stay on disk if the ZIP fails. A
        // failed delete returns false even though the ZIP already exists.
        if (eliminaArchivos() == false)
            return resultadoProceso;


        resultadoProceso = true;
  
        return resultadoProceso;
      
    }


    /// <summary>
    /// Metodo que eliminar los archivos. 
    /// </summary>
    /// <returns></returns>
    bool eliminaArchivos()
    {
        bool procesoRealizado = false;


        foreach (string rutaArchivo in ArchivosGenerados)
        {
            try
            {
                if (File.Exists(rutaArchivo) == true)
                {
                    File.Delete(rutaArchivo);
                }

            }
            catch (Exception ex)
            {
                // This stops at the first file that cannot be deleted and leaves the remaining
                // files in place.
                generaResultado(1, "No fue posible eliminar todos los archivos. " + ex.Message);
                return procesoRealizado;
            }
        }

        procesoRealizado = true;
        return procesoRealizado;
    }

    /// <summary>
    /// Metodo que comprime el archivo
    /// </summary>
    /// <returns></returns>
    bool comprimeArchivos()
    {
        bool procesoRealizado = false;
        clsMELVIFEN_GeneraZip objGeneraZip = new clsMELVIFEN_GeneraZip();
        objGeneraZip.RutaZip = RutaZip;
        objGeneraZip.ArchivosAComprimir = ArchivosGenerados;

        if (objGeneraZip.ComprimeArchivos() == false)
        {
            generaResultado(1, "No se pudo generar el archivo ZIP con los archivos de citas. " + objGeneraZip.MensajeDeResultado);
            return procesoRealizado;
        }

        procesoRealizado = true;
        return procesoRealizado;
    }


    /// <summary>
    /// Metodo que genera archivos. 
    /// </summary>
    /// <returns></returns>
    bool generaArchivos()
    {
        bool resultadoProceso = false;

        //recorrer para cada una de las secciones.
        List<string> lstArchivoGenerado = new List<string>();
        foreach (string seccionActual in Secciones)
        {

            //asignar la seccion.
            Sentencia = @"EXEC sp_MELVIFEN_RPT_OrdenSalida_Cita @Ocd_ClaveEntrega = " +
                        (Ocd_ClaveEntrega == null || Ocd_ClaveEntrega.Trim().Length == 0 ? "NULL" : "'" + Ocd_ClaveEntrega.Trim().Replace("'", "''") + "'") +
                        ",@E850_REF_REF02 = " +
                        (seccionActual == null || seccionActual.Trim().Length == 0 ? "NULL" : "'" + seccionActual.Trim().Replace("'", "''") + "'") +
                        "";


            GeneraSet();

            //asignando la ruta de salida
            clsMELVIFEN_GeneraTXT objGeneraTXT = new clsMELVIFEN_GeneraTXT();
            // The section value goes into the file name unescaped, and all files share one
            // timestamp. Two sections with the same value would write to the same path.
            objGeneraTXT.RutaDeSalida = @"c:\tmp\" + BaseDeDatos +
                @"\Citas\3BENE" + seccionActual + FechaHoraActual.ToString("yyyyMMdd_HHmmssfff") + ".txt";

            // The ZIP path is reassigned on every pass, but it never changes, because
            // FechaHoraActual is read once per run. The ZIP name therefore shares the timestamp of
            // the text files.
            RutaZip = @"c:\tmp\" + BaseDeDatos +
                @"\Citas\Cita" + "_" + FechaHoraActual.ToString("yyyyMMdd_HHmmssfff") + ".zip";

            //crear la ruta de salida si no se ha creado.
            if (objGeneraTXT.creaRutaDeSalida() == false)
            {
                generaResultado(1, "No fue posible generar el archivo de citas. " + objGeneraTXT.MensajeDeResultado);
                return resultadoProceso;
            }


            //generar el txt
            if (objGeneraTXT.escrituraTxtStd(Resultado) == false)
            {
                generaResultado(1, "No fue posible generar el archivo de citas. ");
                return resultadoProceso;
            }

            lstArchivoGenerado.Add(objGeneraTXT.RutaDeSalida);

        }

        // ArchivosGenerados is only set after every section has been written. A failure part-way
        // leaves it unchanged, and later steps are not run.
        ArchivosGenerados = lstArchivoGenerado.ToArray();
        resultadoProceso = true;
        return resultadoProceso;
    }


    /// <summary>
    /// Metodo que obtiene las secciones que seran procesadas. 
    /// </summary>
    /// <returns></returns>
    bool obtenerListadoSecciones()
    {
        bool resultadoProceso = false;

        List<string> lstSecciones = new List<string>();

        //secciones sp
        Sentencia = @"EXEC sp_MELVIFEN_OrdenSalida_Cita_Secciones_Consulta @Ocd_ClaveEntrega = " +
        (Ocd_ClaveEntrega == null || Ocd_ClaveEntrega.Trim().Length == 0 ? "NULL" : "'"+Ocd_ClaveEntrega.Trim().Replace("'", "''")+"'")+
        "";
        // Resultado is reset before the query. The checks below read only the last table in it.
        Resultado = new DataSet();
        GeneraSet();

        //verificar si se obtuvo infomacion.
        if (Resultado == null || Resultado.Tables.Count == 0 ||
            Resultado.Tables[Resultado.Tables.Count - 1].Rows.Count == 0)
        {
            generaResultado(1, "No se han encontrado secciones correspondientes con la Clave de Entrega proporcionada.");
            return resultadoProceso;
        }

        //agregar cada una de las secciones a la lista.
        foreach (DataRow dr in Resultado.Tables[Resultado.Tables.Count - 1].Rows)
        {
            // A DBNull section becomes an empty string here, and generaArchivos then sends it to
            // the procedure as NULL.
            lstSecciones.Add(dr["E850_REF_REF02"].ToString());
        }

        //asignar las secciones en la propiedad de esta clase.
        Secciones = lstSecciones.ToArray();

        resultadoProceso = true;
        return resultadoProceso;
    }


    /// <summary>
    /// Propiedad para obtener o asignar la clave de entrega. 
    /// </summary>
    public string Ocd_ClaveEntrega { get; set; }

    /// <summary>
    /// Propiedad para obtener o asignar la fecha y hora actual.
    /// </summary>
    DateTime FechaHoraActual { get; set; }

    /// <summary>
    /// Propiedad que almacena las secciones que seran procesadas.
    /// </summary>
    string[] Secciones { get; set;}

    /// <summary>
    /// Propiedad en donde se almacena la lista de archivos que seran generados. 
    /// </summary>
    string[] ArchivosGenerados { get; set; }

    /// <summary>
    /// Propiedad que almacena la ruta del archivo ZIP (si esto se requiere).
    /// </summary>
    public string RutaZip { get; set; }

}
