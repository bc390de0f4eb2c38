/*
 * Imports a product catalogue from an uploaded Excel workbook into the database inside one
 * transaction. ImportarProductoExcel saves the upload to a local temp folder, runs a
 * stored-procedure check on the file name and compares the header cell. It then calls
 * ImportarProductoTemporal, which reads each data row into a csProducto through
 * CargarObjetoProducto, turns it into a database-specific procedure call with CargarParametros,
 * runs it and writes a status into that row. ExportarProductoaProductivo runs the second stage;
 * success commits and any failure rolls back. The shared workbook field flxlPartidas and the
 * Sentencia text carry state between these methods, and the marked-up workbook is saved as a
 * "log_" copy of the upload.
 */
using System;
using System.Web;
using System.Data;
using AjaxControlToolkit;
using FlexCel.XlsAdapter;

public partial class clsMELVIFEN_Imp_Producto : clsMELVIFEN_ClaseBase
{

    private void EjecutaSP_Importa_Producto(string IDPersona, int iLinea)
    {
        // Actualiza Producto TEMPORTAL
        oData.Sentencia = "execute sp_MELVIFEN_ImportacionProducto @tipo=0,";
        oData.Sentencia += "@ImpP_Archivo='" + EscapaSql(fileName.ToString().Trim()) + "',";  // Nombre de Archivo Excel
        oData.Sentencia += "@ID_PersonaUsuario='" + EscapaSql(IDPersona) + "',";  // CODIGO PERSONA
        oData.Sentencia += "@ID_ProductoFamilia='" + EscapaSql(ProductoFamilia.Trim()) + "',";  // Producto Familia
        oData.Sentencia += "@ID_Fabricante='" + EscapaSql(Fabricante.Trim()) + "',";  // Fabricante
        oData.Sentencia += "@ID_Pais='" + EscapaSql(Pais.Trim()) + "',";  //Pais
        oData.Sentencia += "@ID_ProductoTipo='" + EscapaSql(ProductoTipo.Trim()) + "',";  // Tipo
        oData.Sentencia += "@ID_Marca='" + EscapaSql(Marca.Trim()) + "',";  // Marca
        oData.Sentencia += "@ID_UnidadMedida='" + EscapaSql(UnidadMedida.Trim()) + "',";  // UNIDAD DE MEDIDA
        oData.Sentencia += "@ID_EntidadNegocio='" + EscapaSql(EntidadNegocio.Trim()) + "',";  // Entidad de Negocio
        oData.Sentencia += "@ID_ProductoPresentacion='" + EscapaSql(ProductoPresentacion.Trim()) + "',";  // Presentacion
        oData.Sentencia += "@ID_ProductoComportamiento='" + EscapaSql(ProductoComportamiento.Trim()) + "',";  // Comportamiento
        oData.Sentencia += "@ID_MaterialPeligroso='" + EscapaSql(MaterialPeligroso.Trim()) + "',";  // Material Peligroso
        oData.Sentencia += "@ImpP_ClaveProducto='" + EscapaSql(ClaveProducto.Trim()) + "',";  // Clave de Producto
        oData.Sentencia += "@ImpP_ClaveProducto2='" + EscapaSql(ClaveProducto2.Trim()) + "',";  // Clave de Producto 2
        oData.Sentencia += "@ImpP_Descripcion='" + EscapaSql(Descripcion.Trim()) + "',";  // Descripcion
        oData.Sentencia += "@ImpP_ContenidoPorUnidad='" + EscapaSql(ContenidoPorUnidad.Trim()) + "',";  // Contenido por Unidad
        oData.Sentencia += "@ImpP_ContenidoPorPallet='" + EscapaSql(ContenidoPorPallet.Trim()) + "',";  // Contenido por Pallet
        oData.Sentencia += "@ImpP_ContenIDoPorCaja='" + EscapaSql(ContenidoPorCaja.Trim()) + "',";  // Contenido por Caja
        oData.Sentencia += "@ImpP_Color='" + EscapaSql(Color.Trim()) + "',";  // CODIGO COLOR		
        oData.Sentencia += "@ImpP_PesoNeto='" + EscapaSql(PesoNeto.Trim()) + "',";  // Peso Neto
        oData.Sentencia += "@ImpP_PesoBruto='" + EscapaSql(PesoBruto.Trim()) + "',";  // Peso Bruto
        oData.Sentencia += "@ImpP_Coleccion='" + EscapaSql(Coleccion.Trim()) + "',";  // CODIGO Coleccion
        oData.Sentencia += "@ImpP_SubColeccion='" + EscapaSql(SubColeccion.Trim()) + "',";  // Sub Coleccion
        oData.Sentencia += "@ImpP_Grupo='" + EscapaSql(Grupo.Trim()) + "',";  // Grupo
        oData.Sentencia += "@ImpP_SubGrupo='" + EscapaSql(SubGrupo.Trim()) + "',";  // SubGrupo
        oData.Sentencia += "@ImpP_Temporada='" + EscapaSql(Temporada.Trim()) + "',";  // Temporada
        oData.Sentencia += "@ImpP_Modelo='" + EscapaSql(Modelo.Trim()) + "',";  // Modelo
        oData.Sentencia += "@ImpP_Alto='" + EscapaSql(Alto.Trim()) + "',";  // Alto 
        oData.Sentencia += "@ImpP_Largo='" + EscapaSql(Largo.Trim()) + "',";  // Largo
        oData.Sentencia += "@ImpP_Ancho='" + EscapaSql(Ancho.Trim()) + "',";  // Ancho
        oData.Sentencia += "@ImpP_UPC='" + EscapaSql(UPC.Trim()) + "',";  // UPC Caja Master
        oData.Sentencia += "@ImpP_UPCUnidad='" + EscapaSql(UPCUnidad.Trim()) + "',";  // UPC Unidad
        oData.Sentencia += "@ImpP_Costounitario='" + EscapaSql(Costounitario.Trim()) + "',";  // Costo Unitario
        oData.Sentencia += "@ImpP_EAN='" + EscapaSql(EAN.Trim()) + "',";  // EAN
        oData.Sentencia += "@ImpP_SKU='" + EscapaSql(SKU.Trim()) + "'";  // SKU
        // From here on each fragment starts with its comma instead of ending with one, so the
        // finished statement has no trailing comma before the row number.
        oData.Sentencia += ",@impP_ClienteGrupo='" + EscapaSql(clienteGrupo.Trim()) + "'";  // Cliente Grupo
        oData.Sentencia += ",@impP_ClienteGrupoValor='" + EscapaSql(clienteGrupoValor.Trim()) + "'";  // Cliente Grupo Valor
        /* Se agrega el valor del dinero en la importacion */
        oData.Sentencia += ",@ImpP_Valor='" + EscapaSql(valorDinero.Trim()) + "'";  // Valor
        oData.Sentencia += ",@ImpP_ValorTipo='" + EscapaSql(conceptoDinero.Trim()) + "'";  // Tipo de Valor
        oData.Sentencia += ",@ImpP_Moneda='" + EscapaSql(moneda.Trim()) + "'";  // Moneda
        // The row number is an int, so it is inserted without EscapaSql but still quoted like the
        // other values.
        oData.Sentencia += ",@ImpP_LineaExcel='" + iLinea + "'";  // Linea Excel
        dsImp = oData.GetData(odbConnection, oTran);
        // An empty first table counts as a failure, just like a non-"0" error value. Both set
        // proce to 1, which stays set until mtdInicializaValores clears it, so a single bad row
        // marks the whole run.
        if (dsImp.Tables[0].Rows.Count > 0)
        {
            // The "error" column is compared as text, so only the exact string "0" counts as
            // success.
            if (dsImp.Tables[0].Rows[0]["error"].ToString() == "0")
            {
                flxlPartidas.SetCellValue(iLinea, 40, "Datos Procesados");
            }
            else
            {
                flxlPartidas.SetCellValue(iLinea, 40, "No se Procesaron los Datos");
                proce = 1;
            }
        }
        else
        {
            flxlPartidas.SetCellValue(iLinea, 40, "No se guardaron los Datos");
            proce = 1;
        }
    }

    private void mtdInicializaValores()
    {
        // Resets every per-row field to an empty string rather than null, which the Trim calls in
        // EjecutaSP_Importa_Producto depend on.
        EntidadNegocio = ProductoFamilia = Fabricante = Pais = ProductoTipo = Marca = UnidadMedida = EntidadNegocio = ProductoPresentacion = ProductoComportamiento = MaterialPeligroso = ClaveProducto = ClaveProducto2 = Descripcion = ContenidoPorUnidad = ContenidoPorPallet = ContenidoPorCaja = Color = PesoNeto = PesoBruto = Coleccion = SubColeccion = Grupo = SubGrupo = Temporada = Modelo = Alto = Largo = Ancho = UPC = UPCUnidad = Costounitario = EAN = SKU = clienteGrupo = clienteGrupoValor = valorDinero = conceptoDinero = moneda = "";
        log = proce = 0;
        // ImportarProductoExcel saves and reopens the upload under this folder.
        savePath = @"c:\tmp\";	// Ruta para guardar el archivo
    }

    public bool ImportarProductoExcel()
    {
        // The session value "sBase" chooses the column layout and parameter set used later. This
        // line runs before the try, so a missing session value throws to the caller before any
        // transaction starts.
        BaseDeDatos = System.Web.HttpContext.Current.Session["sBase"].ToString();
        // The transaction opens before the try. Every exit below, including the catch, ends in
        // Commit or Rollback.
        BeginTransaction();

        flxlPartidas = new FlexCel.XlsAdapter.XlsFile(true);

        try
        {
            if (this.fuLent.HasFile)
            {
                // The upload is written to disk first because CancelaImportacion and the log save
                // both work from this saved copy.
                fuLent.SaveAs(savePath + fuLent.FileName);
                flxlPartidas.Open(savePath + fuLent.FileName);

                // Tipo 3 runs a check on the file name before any row is read. A failed check or
                // an empty ValidaColumnaExcel sends control to CancelaImportacion.
                Sentencia = "exec sp_MELVIFEN_Imp_Productos @Tipo = 3" + ValidaParametro(",@ImpP_NombreArchivo", fuLent.FileName.ToString().Trim(), true);

                // ValidaColumnaExcel is the expected header text, which CargarObjetoProducto
                // assigns per database; it must already be non-empty here for the import to go on.
                if (ExecConResultadoStd() && !string.IsNullOrEmpty(ValidaColumnaExcel))
                {
                    // Reopens the saved copy through the literal folder path, which matches the
                    // default that mtdInicializaValores gives savePath.
                    flxlPartidas.Open("c:\\tmp\\" + fuLent.FileName);
                    // Only cell A1 is checked against the expected header; the other header cells
                    // are not checked.
                    if (flxlPartidas.GetCellValue(1, 1).ToString() != ValidaColumnaExcel)
                        CancelaImportacion(flxlPartidas, "Archivo con formato incorrecto (Columna 1)", ErrorCelda);
                    else
                    {
                        // Row loading and the final stage share the one transaction, so a failure
                        // in either rolls back every row inserted so far.
                        if (ImportarProductoTemporal(flxlPartidas))
                        {
                            if (ExportarProductoaProductivo())
                            {
                                flxlPartidas.SetCellValue(1, ErrorCelda, "Se registraron los Productos");
                                Commit();
                                flxlPartidas.Save("c:\\tmp\\log_" + fuLent.FileName);
                                return true;
                            }
                            else
                            {
                                // Stays 0 when the row number cannot be read, and then only row 1
                                // receives the message.
                                int a_fila = 0;
                                try
                                {
                                    // Expects the procedure's second result table to name the
                                    // failing row. For example, Fila "15" puts the message in row
                                    // 15. A missing table, row or column throws, and the empty
                                    // catch swallows it so the rollback still happens.
                                    if (int.TryParse(Resultado.Tables[1].Rows[0]["Fila"].ToString(), out a_fila))
                                        flxlPartidas.SetCellValue(a_fila, ErrorCelda != 0 ? ErrorCelda : 20, MensajeDeResultado);
                                }
                                catch (Exception)
                                {
                                }
                                // The message always goes into row 1 as well. When ErrorCelda is
                                // 0, column 20 is used instead.
                                flxlPartidas.SetCellValue(1, ErrorCelda != 0 ? ErrorCelda : 20, MensajeDeResultado);
                                Rollback();
                            }
                        }
                        else
                            Rollback();
                        // Both failure paths save the marked-up workbook, so each per-row status
                        // written by ImportarProductoTemporal can be read in the log copy.
                        flxlPartidas.Save("c:\\tmp\\log_" + fuLent.FileName);
                        return false;
                    }
                }
                else
                    CancelaImportacion(flxlPartidas, MensajeDeResultado, ErrorCelda != 0 ? ErrorCelda : 20);
            }
            // Reached when no file was uploaded, or after CancelaImportacion has handled a failed
            // Tipo 3 check or a header mismatch.
            Rollback();
            return false;
        }
        catch (Exception err)
        {
            // Rolls back before writing the log, so the exception message and the last Sentencia
            // end up in row 1 of the log copy.
            Rollback();
            CancelaImportacion(flxlPartidas, err.Message, ErrorCelda != 0 ? ErrorCelda : 20);
            return false;
        }
    }

    /// <summary>
    /// The parameter has the same name as the class field, and CargarObjetoProducto reads the
    /// field, so both must refer to the same workbook, as they do when called from
    /// ImportarProductoExcel.
    /// </summary>
    private bool ImportarProductoTemporal(FlexCel.XlsAdapter.XlsFile flxlPartidas)
    {
        bool resultado = true;
        // Row 1 holds the headers and the status cells, so data starts at row 2 and runs through
        // RowCount inclusive.
        for (int iFilaExcel = 2; iFilaExcel <= flxlPartidas.RowCount; iFilaExcel++)
        {
            csProducto oProducto = new csProducto();
            // NombreArchivo is set here for each row. ExportarProductoaProductivo reads it
            // afterward to select the rows loaded under this file name.
            NombreArchivo = fuLent.FileName;
            oProducto.ID_PersonaUsuario = System.Web.HttpContext.Current.Session["Id_Persona"].ToString();
            oProducto.ImpP_NombreArchivo = NombreArchivo;

            oProducto = CargarObjetoProducto(System.Web.HttpContext.Current.Session["sBase"].ToString(), oProducto, iFilaExcel);
            Sentencia = CargarParametros(oProducto, iFilaExcel);

            // Rows missing a key or description are skipped without a status cell. With an
            // unrecognised database nothing is loaded, so every row is skipped and the method
            // returns true.
            if (oProducto.ImpP_ClaveProducto != string.Empty && oProducto.ImpP_Descripcion != string.Empty)
            {
                // Each row runs on its own, and a failure does not stop the loop. Every eligible
                // row gets a status, and a single failure makes the whole method return false.
                if (ExecConResultadoStd())
                    flxlPartidas.SetCellValue(iFilaExcel, ErrorCelda, "Datos Procesados");
                else
                {
                    flxlPartidas.SetCellValue(iFilaExcel, ErrorCelda, MensajeDeResultado);
                    resultado = false;
                }
            }
        }
        return resultado;
    }

    /// <summary>
    /// Returns the Tipo 1 statement for one row, shaped for the current database. It returns an
    /// empty string when BaseDeDatos is empty, the product is null or the database is not one of
    /// the two listed.
    /// </summary>
    private string CargarParametros(csProducto oProducto, int iLinea)
    {
        if (!string.IsNullOrEmpty(BaseDeDatos) && oProducto != null)
        {
            switch (BaseDeDatos)
            {
                case "FH_ELVERIX":
                    // Each validarParametro call adds one named fragment in this order, and the
                    // joined text goes through RemoverUltimaComa before it is returned. The row
                    // number is passed so the procedure can record which Excel row each value came
                    // from.
                    return RemoverUltimaComa("exec sp_MELVIFEN_Imp_Productos @Tipo = 1, " +
                        validarParametro("@ID_Imp_Producto", oProducto.ID_Imp_Producto, false) +
                        validarParametro("@ID_PersonaUsuario", oProducto.ID_PersonaUsuario, false) +
                        validarParametro("@ID_ProductoEstilo", oProducto.ID_ProductoEstilo, true) +
                        validarParametro("@ImpP_ClaveProducto", oProducto.ImpP_ClaveProducto, true) +
                        validarParametro("@ImpP_Descripcion", oProducto.ImpP_Descripcion, true) +
                        validarParametro("@ImpP_Color", oProducto.ImpP_Color, true) +
                        validarParametro("@ImpP_Temporada", oProducto.ImpP_Temporada, true) +
                        validarParametro("@ImpP_EAN", oProducto.ImpP_EAN, true) +
                        validarParametro("@ImpP_Talla", oProducto.ImpP_Talla, true) +
                        validarParametro("@ImpP_RequiereEtiqueta", oProducto.ImpP_RequiereEtiqueta, true) +
                        validarParametro("@ImpP_UPC", oProducto.ImpP_UPC, true) +
                        validarParametro("@ImpP_NumFila", iLinea.ToString(), false) +
                        validarParametro("@ImpP_NombreArchivo", oProducto.ImpP_NombreArchivo, true)
                        );
                case "FH_DALROTRO_OBSOLETO":
                    // ID_UnidadMedida and ID_ProductoPresentacion are never set by
                    // CargarObjetoProducto, so they always go out as 0. Imp_FechaRegistro is
                    // today's date formatted with the server's short date pattern.
                    return RemoverUltimaComa("exec sp_MELVIFEN_Imp_Productos @Tipo = 1, " +
                        validarParametro("@ID_ImportacionProducto", oProducto.ID_Imp_Producto, false) +
                        validarParametro("@ID_PersonaUsuario", oProducto.ID_PersonaUsuario, false) +
                        validarParametro("@Imp_Fam_Descripcion", oProducto.Imp_Fam_Descripcion, true) +
                        validarParametro("@Imp_Pai_Descripcion", oProducto.Imp_Pai_Descripcion, true) +
                        validarParametro("@Imp_Prd_ClaveProducto", oProducto.ImpP_ClaveProducto, true) +
                        validarParametro("@Imp_Prd_ClaveProducto2", oProducto.Imp_Prd_ClaveProducto2, true) +
                        validarParametro("@Imp_Prd_Descripcion", oProducto.ImpP_Descripcion, true) +
                        validarParametro("@Imp_Prd_Coleccion", oProducto.Imp_Prd_Coleccion, true) +
                        validarParametro("@Imp_Prd_Modelo", oProducto.Imp_Prd_Modelo, true) +
                        validarParametro("@Imp_Prd_Largo", oProducto.Imp_Prd_Largo.ToString(), false) +
                        validarParametro("@Imp_Prd_UPC", oProducto.ImpP_UPC, true) +
                        validarParametro("@ImpP_NombreArchivo", oProducto.ImpP_NombreArchivo, true) +
                        validarParametro("@Imp_FechaRegistro", DateTime.Now.ToShortDateString(), true) +
                        validarParametro("@ID_UnidadMedida", oProducto.ID_UnidadMedida.ToString(), false) +
                        validarParametro("@ID_ProductoPresentacion", oProducto.ID_ProductoPresentacion.ToString(), false) +
                        validarParametro("@Imp_NumFila", iLinea.ToString(), false) +
                        validarParametro("@SKU", oProducto.Imp_Prd_SKU, true) +
                        validarParametro("@EAN", oProducto.ImpP_EAN, true)
                        );
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Cargar clase producto en base a los indices de columna 
    /// </summary>
    /// <param name="BD">Base de datos</param>
    /// <param name="oProducto">Producto a cargar</param>
    /// <param name="iLinea">Fila excel</param>
    /// <returns>Producto</returns>
    private csProducto CargarObjetoProducto(string BD, csProducto oProducto, int iLinea)
    {

        // Fills the product from fixed column positions in row iLinea of the class field
        // flxlPartidas and also sets the header text that ImportarProductoExcel checks. It holds
        // the parsed integer for the length column.
        int valor = 0;
        switch (BD)
        {
            // Columns 1 to 9 map in order to key, description, season, style, UPC, colour, EAN,
            // size and label flag.
            case "FH_ELVERIX":
                ValidaColumnaExcel = "Clave Producto";
                // Each read checks the cell for null and uses an empty string for a blank cell, so
                // the empty-key and empty-description check in ImportarProductoTemporal skips
                // blank rows.
                oProducto.ImpP_ClaveProducto = flxlPartidas.GetCellValue(iLinea, 1) != null ? flxlPartidas.GetCellValue(iLinea, 1).ToString() : "";
                oProducto.ImpP_Descripcion = flxlPartidas.GetCellValue(iLinea, 2) != null ? flxlPartidas.GetCellValue(iLinea, 2).ToString() : "";
                oProducto.ImpP_Temporada = flxlPartidas.GetCellValue(iLinea, 3) != null ? flxlPartidas.GetCellValue(iLinea, 3).ToString() : "";
                oProducto.ID_ProductoEstilo = flxlPartidas.GetCellValue(iLinea, 4) != null ? flxlPartidas.GetCellValue(iLinea, 4).ToString() : "";
                oProducto.ImpP_UPC = flxlPartidas.GetCellValue(iLinea, 5) != null ? flxlPartidas.GetCellValue(iLinea, 5).ToString() : "";
                oProducto.ImpP_Color = flxlPartidas.GetCellValue(iLinea, 6) != null ? flxlPartidas.GetCellValue(iLinea, 6).ToString() : "";
                oProducto.ImpP_EAN = flxlPartidas.GetCellValue(iLinea, 7) != null ? flxlPartidas.GetCellValue(iLinea, 7).ToString() : "";
                oProducto.ImpP_Talla = flxlPartidas.GetCellValue(iLinea, 8) != null ? flxlPartidas.GetCellValue(iLinea, 8).ToString() : "";
                oProducto.ImpP_RequiereEtiqueta = flxlPartidas.GetCellValue(iLinea, 9) != null ? flxlPartidas.GetCellValue(iLinea, 9).ToString() : "";
                break;
            // In this layout the key is in column 3 and the description in column 5. Columns 1 and
            // 2 hold the family and country descriptions.
            case "FH_DALROTRO_OBSOLETO":
                ValidaColumnaExcel = "Clave Producto";
                oProducto.Imp_Fam_Descripcion = flxlPartidas.GetCellValue(iLinea, 1) != null ? flxlPartidas.GetCellValue(iLinea, 1).ToString() : "";
                oProducto.Imp_Pai_Descripcion = flxlPartidas.GetCellValue(iLinea, 2) != null ? flxlPartidas.GetCellValue(iLinea, 2).ToString() : "";
                oProducto.ImpP_ClaveProducto = flxlPartidas.GetCellValue(iLinea, 3) != null ? flxlPartidas.GetCellValue(iLinea, 3).ToString() : "";
                oProducto.Imp_Prd_ClaveProducto2 = flxlPartidas.GetCellValue(iLinea, 4) != null ? flxlPartidas.GetCellValue(iLinea, 4).ToString() : "";
                oProducto.ImpP_Descripcion = flxlPartidas.GetCellValue(iLinea, 5) != null ? flxlPartidas.GetCellValue(iLinea, 5).ToString() : "";
                oProducto.Imp_Prd_Coleccion = flxlPartidas.GetCellValue(iLinea, 6) != null ? flxlPartidas.GetCellValue(iLinea, 6).ToString() : "";
                oProducto.Imp_Prd_Modelo = flxlPartidas.GetCellValue(iLinea, 7) != null ? flxlPartidas.GetCellValue(iLinea, 7).ToString() : "";
                // A value that is not a whole number, for example "12.5" or an empty cell, fails
                // TryParse and leaves Imp_Prd_Largo at its default of 0.
                if (int.TryParse(flxlPartidas.GetCellValue(iLinea, 8) != null ? flxlPartidas.GetCellValue(iLinea, 8).ToString() : "", out valor))
                    oProducto.Imp_Prd_Largo = valor;
                oProducto.ImpP_UPC = flxlPartidas.GetCellValue(iLinea, 9) != null ? flxlPartidas.GetCellValue(iLinea, 9).ToString() : "";
                // SKU and EAN are not read from their own columns. Obten_ValueArray is given the
                // product key with '|' as the separator, and SKU takes index 0 while EAN takes
                // index 2.
                oProducto.Imp_Prd_SKU = Obten_ValueArray(oProducto.ImpP_ClaveProducto, 0, '|');
                oProducto.ImpP_EAN = Obten_ValueArray(oProducto.ImpP_ClaveProducto, 2, '|');

                break;
        }
        return oProducto;
    }

    /// <summary>
    /// Writes an error into row 1 and saves it as the log copy. It always returns false, and
    /// callers still have to roll back themselves.
    /// </summary>
    private bool CancelaImportacion(FlexCel.XlsAdapter.XlsFile flxlPartidas, string TextoError, int Celda)
    {
        // Reopening the saved upload replaces whatever the in-memory workbook held, so per-row
        // statuses written earlier are not in this log.
        flxlPartidas.Open(savePath + fuLent.FileName);
        flxlPartidas.SetCellValue(1, Celda, TextoError);
        // The last statement text goes in the next column so the command that failed appears next
        // to the error.
        flxlPartidas.SetCellValue(1, Celda + 1, Sentencia.ToString());
        flxlPartidas.Save("c:\\tmp\\log_" + fuLent.FileName);

        return false;
    }

    /// <summary>
    /// Tipo 2 runs the second stage for every row loaded under NombreArchivo and returns whether
    /// ExecConResultadoStd succeeded. Commit or rollback is left to ImportarProductoExcel.
    /// </summary>
    public bool ExportarProductoaProductivo()
    {
        Sentencia = "exec sp_MELVIFEN_Imp_Productos @Tipo = 2 " +
            ValidaParametro(",@ImpP_NombreArchivo", NombreArchivo, true);
        if (ExecConResultadoStd())
            return true;
        else
            return false;
    }

    /// <summary>
    /// Propiedades de objeto Producto
    /// </summary>
    public class csProducto
    {
        /// <summary>
        /// Auto-properties such as this start as null, unlike the ImpP_ fields below. In the
        /// FH_ELVERIX layout they are never set.
        /// </summary>
        public string Imp_Fam_Descripcion { get; set; }

        public string Imp_Pai_Descripcion { get; set; }

        public string Imp_Prd_ClaveProducto2 { get; set; }

        public string Imp_Prd_Coleccion { get; set; }

        public string Imp_Prd_Modelo { get; set; }

        /// <summary>
        /// The int properties default to 0, and that is the value sent when nothing assigns them.
        /// </summary>
        public int Imp_Prd_Largo { get; set; }

        public int ID_UnidadMedida { get; set; }

        public int ID_ProductoPresentacion { get; set; }

        public string Imp_Prd_SKU { get; set; }


        /// <summary>
        /// These fields start as empty strings, which lets a row that was never loaded fail the
        /// empty-key check in ImportarProductoTemporal.
        /// </summary>
        public string ID_Imp_Producto = string.Empty;
        public string ID_PersonaUsuario = string.Empty;
        public string ID_ProductoEstilo = string.Empty;
        public string ImpP_ClaveProducto = string.Empty;
        public string ImpP_Descripcion = string.Empty;
        public string ImpP_Color = string.Empty;
        public string ImpP_Temporada = string.Empty;
        public string ImpP_EAN = string.Empty;
        public string ImpP_Talla = string.Empty;
        public string ImpP_NombreArchivo = string.Empty;
        public string ImpP_RequiereEtiqueta = string.Empty;

        public string ImpP_UPC = string.Empty;
    }
}
