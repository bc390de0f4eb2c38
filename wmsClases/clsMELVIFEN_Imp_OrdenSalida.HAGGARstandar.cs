/*
 * Imports outbound orders from an uploaded Excel workbook opened with FlexCel. Each data row from
 * the second onward is checked for required columns and staged through sp_MELVIFEN_ImpSal, and
 * then sp_MELVIFEN_GeneraImpSalida builds exit orders from the staged rows. Outcomes go into
 * column 50 of a copy of the workbook saved as c:\tmp\log_ plus the file name, with one status per
 * row and a summary in row 1. Every statement is handed one connection and transaction, which
 * commits only when no row was missing data, no staging call reported an error and generation left
 * no per-line messages.
 */
using System;
using System.Linq;
using System.Web.UI;
using System.Data;
using System.Data.SqlClient;
using FlexCel.Core;
using FlexCel.Report;
using System.Web;
using System.Web.UI.WebControls;
using iTextSharp.text.pdf;
using iTextSharp.text;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Security;
using System.ServiceModel.Description;
using AjaxControlToolkit;

public partial class clsMELVIFEN_Imp_OrdenSalida : clsMELVIFEN_ClaseBase_Importacion
{
    /// <summary>
    /// Returns true only after a commit. An already-imported file name, a row problem, a failed
    /// generation or an exception all roll back and return false. A missing upload also returns
    /// false, unlike the text-file importers. Rows are validated and staged in one pass, and a bad
    /// row does not stop it, so the saved log marks every row.
    /// </summary>
    public bool OrdenHAGGARstandar(
        string Server_MapPath,
        string IDPersona,
        AsyncFileUpload fuLEnt,
        System.Web.UI.Page oPagina,
        string Entidad,
        int id_entidad,
        string almacen,
        string servidorpro,
        string fechaCorte
        )
    {
        // Cell values live in method-level variables. An empty optional column resets its variable
        // to "". An empty required column leaves the previous row's value in place, but that row
        // is never sent, because lnservicio blocks its call.
        string cl_almno = "";
        string cl_referencia = "";
        string cl_OrdenCompra = "";
        string cl_Altern = "";
        string cl_GrupoProducto = "";
        string cl_FactorConv = "";
        string cl_CantidadPresentacion = "";
        string cl_FechaCorteProd = "";
        string cl_Dat1 = "";
        string cl_Dat2 = "";
        string cl_Dat3 = "";
        string cl_Dat4 = "";
        string cl_th = "";
        string cl_ti = "";
        string cl_ea = "";
        string cl_Costo = "";
        string cl_Moneda = "";
        string cl_ESTADO = "";
        string cl_RazonSocial = "";
        string cl_RFC = "";
        string cl_PLT = "";

        string cl_clave = "";
        string cl_Empresa = "";

        string cl_Contacto = "";
        string cl_FechaPresentacion = "";
        string cl_FechaEntrada = "";
        string cl_FechaRecepcion = "";
        string cl_FechaCC = "";
        string cl_FechaEmbarque = "";
        string cl_FechaCuarentena = "";
        string cl_ClaveProducto = "";
        string cl_Presentacion = "";
        string cl_Cantidad = "";
        string cl_CantidadEmpaques = "";
        string cl_LoteTraslado = "";
        string cl_ArmaRecibo = "";
        string cl_LoteOrigen = "";
        string cl_CodigoSAP = "";
        string cl_CantidadEmpaquesReales = "";

        // contlineas is a column number, not a counter: column 50 holds each row's status and its
        // row 1 holds the overall result, while the catch block also writes to column 51.
        int contlineas = 50;

        DataSet ds = new DataSet();
        string rutatmp = "c:\\tmp\\";
        // lnservicio marks the current row as unsendable and is reset at the start of each row;
        // versalida marks the whole file as failed and is never reset.
        int lnservicio = 0;
        int versalida = 0;
        // errlineas counts consecutive rows whose first column is empty and is reset by any filled
        // cell that is read.
        int errlineas = 0;

        // The connection string comes from the trimmed server and entity names and is kept in the
        // instance field str_cnx before the connection is opened with it.
        this.str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());
        IDbConnection conn;
        IDbTransaction cmdt;
        conn = new SqlConnection(str_cnx);
        conn.Open();
        // The transaction is open before the upload is checked, so every exit path below must roll
        // back or commit and then close the connection.
        cmdt = conn.BeginTransaction();

        if (fuLEnt.HasFile)
        {
            fileName = fuLEnt.FileName;
            // The upload is saved to c:\tmp before the duplicate check, so it replaces any earlier
            // file of that name even when the import is then refused.
            rutatmp += fileName;
            fuLEnt.SaveAs(rutatmp);
            FlexCel.XlsAdapter.XlsFile xlsOSD = new FlexCel.XlsAdapter.XlsFile(true);

            //Revisemos si no lo han cargado anteriormente
            oData.Sentencia = "select * from melvifen_importacionSal where ImpSal_Archivo='" + EscaparTextoSql(fileName.ToString().Trim()) + "'";
            DataSet dsOSD = oData.GetData(conn, cmdt);
            if (dsOSD.Tables[0].Rows.Count > 0)
            {
                xlsOSD.Open(@"c:\tmp\" + fileName);
                xlsOSD.SetCellValue(1, contlineas, "Anteriormente ya fue procesado este archivo");
                xlsOSD.Save(@"c:\tmp\log_" + fileName);
                cmdt.Rollback();
                conn.Close();
                return false;
            }



            try
            {
                xlsOSD.Open(@"c:\tmp\" + fileName);

                // Row 1 is treated as a header, so reading starts at row 2 and runs up to the
                // workbook's RowCount.
                for (int f = 2; f <= xlsOSD.RowCount; f++)
                {
                    lnservicio = 0;
                    // Rows with an empty first column are skipped, and after ten consecutive ones
                    // the next ends the loop. If rows 20–29 are empty they are skipped and an
                    // empty row 30 stops reading; a filled first column in between resets the
                    // count.
                    if (xlsOSD.GetCellValue(f, 1) == null)
                    {
                        if (errlineas == 10)
                        {
                            break;
                        }
                        errlineas = errlineas + 1;
                        continue;
                    }

                    if (xlsOSD.GetCellValue(f, 1) != null)
                    {
                        // Column 1 is required. Rows reaching this point already have it, so only
                        // the other required columns can block a row here.
                        cl_clave = xlsOSD.GetCellValue(f, 1).ToString();
                        errlineas = 0;
                    }
                    else
                    {
                        xlsOSD.SetCellValue(f, contlineas, "Es necesario la Clave de Servicio de Almacen columna (1)");
                        versalida = 1;
                        lnservicio = 1;
                    }

                    if (xlsOSD.GetCellValue(f, 2) != null)
                    {
                        cl_CodigoSAP = xlsOSD.GetCellValue(f, 2).ToString();
                        errlineas = 0;
                    }
                    else
                    {
                        // Optional columns like this one fall back to an empty string and never
                        // block the row.
                        cl_CodigoSAP = "";
                    }

                    if (xlsOSD.GetCellValue(f, 3) != null)
                    {
                        cl_referencia = xlsOSD.GetCellValue(f, 3).ToString();
                        errlineas = 0;
                    }
                    else
                    {
                        // Every missing required column writes to the same column-50 cell. When
                        // several are missing, only the message of the last one checked remains; a
                        // row missing columns 3 and 30 shows only the column-30 message.
                        xlsOSD.SetCellValue(f, contlineas, "Es necesario la de Referencia columna (3)");
                        versalida = 1;
                        lnservicio = 1;
                    }

                    if (xlsOSD.GetCellValue(f, 4) != null)
                    {
                        cl_OrdenCompra = xlsOSD.GetCellValue(f, 4).ToString();
                        errlineas = 0;
                    }
                    else
                    {
                        cl_OrdenCompra = "";
                    }

                    if (xlsOSD.GetCellValue(f, 5) != null)
                    {
                        cl_Altern = xlsOSD.GetCellValue(f, 5).ToString();
                        errlineas = 0;
                    }
                    else
                    {
                        cl_Altern = "";
                    }

                    if (xlsOSD.GetCellValue(f, 6) != null)
                    {
                        cl_almno = xlsOSD.GetCellValue(f, 6).ToString();
                        errlineas = 0;
                    }
                    else
                    {
                        xlsOSD.SetCellValue(f, contlineas, "Es necesario la clave de Almacen de Origen columna (6)");
                        versalida = 1;
                        lnservicio = 1;
                    }

                    if (xlsOSD.GetCellValue(f, 7) != null)
                    {
                        cl_GrupoProducto = xlsOSD.GetCellValue(f, 7).ToString();
                        errlineas = 0;
                    }
                    else
                    {
                        cl_GrupoProducto = "";
                    }

                    if (xlsOSD.GetCellValue(f, 8) != null)
                    {
                        cl_FactorConv = xlsOSD.GetCellValue(f, 8).ToString();
                        errlineas = 0;
                    }
                    else
                    {
                        cl_FactorConv = "";
                    }

                    if (xlsOSD.GetCellValue(f, 9) != null)
                    {
                        cl_CantidadPresentacion = xlsOSD.GetCellValue(f, 9).ToString();
                        errlineas = 0;
                    }
                    else
                    {
                        cl_CantidadPresentacion = "";
                    }

                    if (xlsOSD.GetCellValue(f, 10) != null)
                    {
                        cl_Empresa = xlsOSD.GetCellValue(f, 10).ToString();
                        errlineas = 0;
                    }
                    else
                    {
                        xlsOSD.SetCellValue(f, contlineas, "Es necesario la Entidad Origen columna (10)");
                        versalida = 1;
                        lnservicio = 1;
                    }

                    if (xlsOSD.GetCellValue(f, 11) != null)

                    {
                        cl_ea = xlsOSD.GetCellValue(f, 11).ToString();
                        errlineas = 0;
                    }
                    else
                    {
                        xlsOSD.SetCellValue(f, contlineas, "Es necesaria la Clave de Direccion de Entrega columna (11)");
                        versalida = 1;
                        lnservicio = 1;
                    }

                    if (xlsOSD.GetCellValue(f, 12) != null)
                    {
                        cl_Dat1 = xlsOSD.GetCellValue(f, 12).ToString();
                        errlineas = 0;
                    }
                    else
                    {
                        xlsOSD.SetCellValue(f, contlineas, "Es necesario la Entidad Destino columna (12)");
                        versalida = 1;
                        lnservicio = 1;
                    }

                    if (xlsOSD.GetCellValue(f, 13) != null)
                    {
                        cl_Dat2 = xlsOSD.GetCellValue(f, 13).ToString();
                        errlineas = 0;
                    }
                    else
                    {
                        xlsOSD.SetCellValue(f, contlineas, "Es necesaria la Clave de Direccion de Entrega columna (13)");
                        versalida = 1;
                        lnservicio = 1;
                    }

                    if (xlsOSD.GetCellValue(f, 14) != null)
                    {
                        cl_Dat3 = xlsOSD.GetCellValue(f, 14).ToString();
                        errlineas = 0;
                    }
                    else
                    {
                        cl_Dat3 = "";
                    }

                    if (xlsOSD.GetCellValue(f, 15) != null)
                    {
                        cl_Dat4 = xlsOSD.GetCellValue(f, 15).ToString();
                        errlineas = 0;
                    }
                    else
                    {
                        cl_Dat4 = "";
                    }

                    if (xlsOSD.GetCellValue(f, 16) != null)
                    {
                        cl_th = xlsOSD.GetCellValue(f, 16).ToString();
                        errlineas = 0;
                    }
                    else
                    {
                        cl_th = "";
                    }

                    if (xlsOSD.GetCellValue(f, 17) != null)
                    {
                        cl_ti = xlsOSD.GetCellValue(f, 17).ToString();
                        errlineas = 0;
                    }
                    else
                    {
                        cl_ti = "";
                    }

                    if (xlsOSD.GetCellValue(f, 18) != null)
                    {
                        cl_Costo = xlsOSD.GetCellValue(f, 18).ToString();
                        errlineas = 0;
                    }
                    else
                    {
                        cl_Costo = "";
                    }

                    if (xlsOSD.GetCellValue(f, 19) != null)
                    {
                        cl_Moneda = xlsOSD.GetCellValue(f, 19).ToString();
                        errlineas = 0;
                    }
                    else
                    {
                        cl_Moneda = "";
                    }

                    if (xlsOSD.GetCellValue(f, 20) != null)
                    {
                        cl_ESTADO = xlsOSD.GetCellValue(f, 20).ToString();
                        errlineas = 0;
                    }
                    else
                    {
                        cl_ESTADO = "";
                    }

                    if (xlsOSD.GetCellValue(f, 21) != null)
                    {
                        cl_RazonSocial = xlsOSD.GetCellValue(f, 21).ToString();
                        errlineas = 0;
                    }
                    else
                    {
                        cl_RazonSocial = "";
                    }

                    if (xlsOSD.GetCellValue(f, 22) != null)
                    {
                        cl_RFC = xlsOSD.GetCellValue(f, 22).ToString();
                        errlineas = 0;
                    }
                    else
                    {
                        cl_RFC = "";
                    }

                    if (xlsOSD.GetCellValue(f, 23) != null)
                    {
                        cl_PLT = xlsOSD.GetCellValue(f, 23).ToString();
                        errlineas = 0;
                    }
                    else
                    {
                        cl_PLT = "";
                    }

                    if (xlsOSD.GetCellValue(f, 24) != null)
                    {
                        cl_Contacto = xlsOSD.GetCellValue(f, 24).ToString();
                        errlineas = 0;
                    }
                    else
                    {
                        // The contact in column 24 and the date in column 26 are required like the
                        // numbered columns, though their messages do not name the column.
                        xlsOSD.SetCellValue(f, contlineas, "Es necesario el contacto");
                        versalida = 1;
                        lnservicio = 1;
                    }

                    if (xlsOSD.GetCellValue(f, 25) != null)
                    {
                        cl_FechaPresentacion = xlsOSD.GetCellValue(f, 25).ToString();
                        errlineas = 0;
                    }
                    else
                    {
                        cl_FechaPresentacion = "";
                    }

                    if (xlsOSD.GetCellValue(f, 26) != null)
                    {
                        cl_FechaCC = xlsOSD.GetCellValue(f, 26).ToString();
                        errlineas = 0;
                    }
                    else
                    {
                        xlsOSD.SetCellValue(f, contlineas, "Es necesaria la Fecha Compromiso Inicio");
                        versalida = 1;
                        lnservicio = 1;
                    }

                    if (xlsOSD.GetCellValue(f, 27) != null)
                    {
                        cl_FechaEntrada = xlsOSD.GetCellValue(f, 27).ToString();
                        errlineas = 0;
                    }
                    else
                    {
                        cl_FechaEntrada = "";
                    }

                    if (xlsOSD.GetCellValue(f, 28) != null)
                    {
                        cl_FechaRecepcion = xlsOSD.GetCellValue(f, 28).ToString();
                        errlineas = 0;
                    }
                    else
                    {
                        cl_FechaRecepcion = "";
                    }

                    if (xlsOSD.GetCellValue(f, 29) != null)
                    {
                        cl_FechaEmbarque = xlsOSD.GetCellValue(f, 29).ToString();
                        errlineas = 0;
                    }
                    else
                    {
                        cl_FechaEmbarque = "";
                    }

                    if (xlsOSD.GetCellValue(f, 30) != null)
                    {
                        cl_ClaveProducto = xlsOSD.GetCellValue(f, 30).ToString();
                        errlineas = 0;
                    }
                    else
                    {
                        xlsOSD.SetCellValue(f, contlineas, "Es necesaria la Clave de Producto columna (30)");
                        versalida = 1;
                        lnservicio = 1;
                    }

                    if (xlsOSD.GetCellValue(f, 31) != null)
                    {
                        cl_Presentacion = xlsOSD.GetCellValue(f, 31).ToString();
                        errlineas = 0;
                    }
                    else
                    {
                        cl_Presentacion = "";
                    }

                    if (xlsOSD.GetCellValue(f, 32) != null)
                    {
                        cl_FechaCuarentena = xlsOSD.GetCellValue(f, 32).ToString();
                        errlineas = 0;
                    }
                    else
                    {
                        cl_FechaCuarentena = "";
                    }

                    if (xlsOSD.GetCellValue(f, 33) != null)
                    {
                        cl_Cantidad = xlsOSD.GetCellValue(f, 33).ToString();
                        errlineas = 0;
                    }
                    else
                    {
                        xlsOSD.SetCellValue(f, contlineas, "Es necesaria la Cantidad Solicitada columna (33)");
                        versalida = 1;
                        lnservicio = 1;
                    }

                    if (xlsOSD.GetCellValue(f, 34) != null)
                    {
                        cl_CantidadEmpaques = xlsOSD.GetCellValue(f, 34).ToString();
                        errlineas = 0;
                    }
                    else
                    {
                        cl_CantidadEmpaques = "";
                    }

                    if (xlsOSD.GetCellValue(f, 35) != null)
                    {
                        cl_LoteTraslado = xlsOSD.GetCellValue(f, 35).ToString();
                        errlineas = 0;
                    }
                    else
                    {
                        cl_LoteTraslado = "";
                    }

                    if (xlsOSD.GetCellValue(f, 36) != null)
                    {
                        cl_ArmaRecibo = xlsOSD.GetCellValue(f, 36).ToString();
                        errlineas = 0;
                    }
                    else
                    {
                        cl_ArmaRecibo = "";
                    }

                    if (xlsOSD.GetCellValue(f, 37) != null)
                    {
                        cl_LoteOrigen = xlsOSD.GetCellValue(f, 37).ToString();
                        errlineas = 0;
                    }
                    else
                    {
                        cl_LoteOrigen = "";
                    }

                    if (xlsOSD.GetCellValue(f, 38) != null)
                    {
                        cl_CantidadEmpaquesReales = xlsOSD.GetCellValue(f, 38).ToString();
                        errlineas = 0;
                    }
                    else
                    {
                        cl_CantidadEmpaquesReales = "";
                    }

                    if (xlsOSD.GetCellValue(f, 39) != null)
                    {
                        cl_FechaCorteProd = xlsOSD.GetCellValue(f, 39).ToString();
                        errlineas = 0;
                    }
                    else
                    {
                        cl_FechaCorteProd = "";
                    }

                    // A row is staged only when none of the required columns 1, 3, 6, 10, 11, 12,
                    // 13, 24, 26, 30 and 33 was empty. A blocked row has already set versalida, so
                    // the file will fail while later rows are still checked and marked.
                    if (lnservicio == 0)
                    {
                        // Arguments are positional, so moving a value changes what the procedure
                        // receives. Each text value passes through EscaparTextoSql and is wrapped
                        // in single quotes, and most are trimmed. The worksheet row number f is
                        // sent as a quoted string, and cl_referencia and cl_clave are each sent
                        // twice.
                        oData.Sentencia = " execute sp_MELVIFEN_ImpSal " + IDPersona.ToString() + ",'" + EscaparTextoSql(cl_clave.Trim()) + "','" + EscaparTextoSql(cl_referencia) + "','','" + EscaparTextoSql(cl_referencia) + "','','" + EscaparTextoSql(cl_FechaCuarentena.Trim()) + "','','','','','" + EscaparTextoSql(cl_Cantidad.Trim()) + "','','','','','','','','','','','" + EscaparTextoSql(cl_Moneda.Trim()) + "','','','" + EscaparTextoSql(cl_Contacto.Trim()) + "','','" + EscaparTextoSql(cl_FechaRecepcion.Trim()) + "','" + EscaparTextoSql(cl_FechaPresentacion.Trim()) + "','" + EscaparTextoSql(cl_FechaEntrada.Trim()) + "','','','','','','','" + EscaparTextoSql(cl_FechaCorteProd.Trim()) + "','','','','" + f + "','" + EscaparTextoSql(fileName.ToString().Trim()) + "','" + EscaparTextoSql(cl_almno.Trim()) + "','" + EscaparTextoSql(cl_GrupoProducto.Trim()) + "','" + EscaparTextoSql(cl_FactorConv.Trim()) + "','" + EscaparTextoSql(cl_Empresa.Trim()) + "','" + EscaparTextoSql(cl_ea.Trim()) + "','" + EscaparTextoSql(cl_Dat1.Trim()) + "','" + EscaparTextoSql(cl_Dat2.Trim()) + "','" + EscaparTextoSql(cl_FechaCC.Trim()) + "','" + EscaparTextoSql(cl_ClaveProducto.Trim()) + "','" + EscaparTextoSql(cl_clave.Trim()) + "','" + EscaparTextoSql(cl_CodigoSAP.Trim()) + "','" + EscaparTextoSql(cl_Dat4.Trim()) + "','" + EscaparTextoSql(cl_th.Trim()) + "','" + EscaparTextoSql(cl_ti.Trim()) + "','" + EscaparTextoSql(cl_Costo.Trim()) + "','" + EscaparTextoSql(cl_ESTADO.Trim()) + "','" + EscaparTextoSql(cl_RazonSocial.Trim()) + "','" + EscaparTextoSql(cl_RFC.Trim()) + "','" + EscaparTextoSql(cl_PLT.Trim()) + "','" + EscaparTextoSql(cl_Presentacion.Trim()) + "','" + EscaparTextoSql(cl_CantidadEmpaques.Trim()) + "','" + EscaparTextoSql(cl_LoteTraslado.Trim()) + "','" + EscaparTextoSql(cl_ArmaRecibo.Trim()) + "','" + EscaparTextoSql(cl_LoteOrigen.Trim()) + "','" + EscaparTextoSql(cl_CantidadEmpaquesReales.Trim()) + "','" + EscaparTextoSql(cl_FechaEmbarque.Trim()) + "','" + EscaparTextoSql(cl_CantidadPresentacion.Trim()) + "'";

                        ds = oData.GetData(conn, cmdt);
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            // An error column of "0" marks the row "Datos Procesados". Any other
                            // value shows DescripcionError and fails the file, but the loop
                            // continues with the next row.
                            if (ds.Tables[0].Rows[0]["error"].ToString() == "0")
                            {
                                xlsOSD.SetCellValue(f, contlineas, "Datos Procesados");
                            }
                            else
                            {
                                xlsOSD.SetCellValue(f, contlineas, "No se Procesaron los Datos:" + ds.Tables[0].Rows[0]["DescripcionError"].ToString());
                                versalida = 1;
                            }
                        }
                        else
                        {
                            // An empty result from the staging procedure also fails the file and
                            // marks the row.
                            xlsOSD.SetCellValue(f, contlineas, "Error al procesar los datos");
                            versalida = 1;
                            lnservicio = 1;
                        }
                    }
                }


                // Generation runs only when every row passed validation and staging, and it uses
                // the rows staged under this file name within the same uncommitted transaction.
                if (versalida == 0)
                {
                    oData.Sentencia = "execute sp_MELVIFEN_GeneraImpSalida " + IDPersona.ToString() + ",'" + EscaparTextoSql(fileName.ToString().Trim()) + "'";
                    ds = oData.GetData(conn, cmdt);

                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        // After generation, staged rows of this file with ImpSal_Consumo filled
                        // count as failures.
                        oData.Sentencia = "select ImpSal_Consumo,ImpSal_LineaExcel from MELVIFEN_ImportacionSal with(nolock) where ImpSal_Consumo is not null and ImpSal_Archivo='" + EscaparTextoSql(fileName.ToString().Trim()) + "'";
                        DataSet dsret = oData.GetData(conn, cmdt);
                        if (dsret.Tables[0].Rows.Count > 0)
                        {
                            // Each message is written into column 50 of the row number stored in
                            // ImpSal_LineaExcel, which must parse as an integer; otherwise the
                            // catch block handles the FormatException.
                            foreach (DataRow dr in dsret.Tables[0].Rows)
                            {
                                xlsOSD.SetCellValue(int.Parse(dr["ImpSal_LineaExcel"].ToString().Trim()), contlineas, dr["ImpSal_Consumo"].ToString().Trim());
                            }
                            // The rollback undoes the generated orders together with the staged
                            // rows before the log copy is saved.
                            cmdt.Rollback();
                            conn.Close();
                            xlsOSD.SetCellValue(1, contlineas, "No se Genero las Salidas");
                            xlsOSD.Save(@"c:\tmp\log_" + fileName);
                            return false;
                        }
                        else
                        {
                            // Success path: the log is saved before the commit, and execution then
                            // falls through to the final return true.
                            xlsOSD.SetCellValue(1, contlineas, "Se generaron las Salidas");
                            xlsOSD.Save(@"c:\tmp\log_" + fileName);
                            cmdt.Commit();
                            conn.Close();
                        }

                    }
                    else
                    {
                        // An empty result from the generation procedure counts as failure and
                        // rolls back the staged rows.
                        xlsOSD.SetCellValue(1, contlineas, "No se generaron las salidas");
                        xlsOSD.Save(@"c:\tmp\log_" + fileName);
                        cmdt.Rollback();
                        conn.Close();
                        return false;
                    }
                }
                else
                {
                    // Reached when any row was blocked or rejected; per-row messages are already
                    // in column 50, and row 1 gets the summary.
                    cmdt.Rollback();
                    xlsOSD.SetCellValue(1, contlineas, "No se Realizaron la salidas");
                    xlsOSD.Save(@"c:\tmp\log_" + fileName);
                    conn.Close();
                    return false;
                }
            }
            catch (Exception ex)
            {

                // The catch writes the exception text into row 1, column 50 and the most recently
                // assigned oData.Sentencia into column 51, then rolls back and saves the log copy.
                xlsOSD.SetCellValue(1, contlineas, ex.ToString());
                xlsOSD.SetCellValue(1, contlineas + 1, oData.Sentencia.ToString());

                cmdt.Rollback();
                conn.Close();
                xlsOSD.Save(@"c:\tmp\log_" + fileName);
                return false;
            }
        }
        else
        {
            // With no upload the transaction is discarded and false is returned without writing
            // any log.
            cmdt.Rollback();
            conn.Close();
            return false;
        }
        // Reached only from the committed path; every other branch returns earlier.
        return true;
    }

}
