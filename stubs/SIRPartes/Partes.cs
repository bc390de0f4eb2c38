// Sustituto del servicio WCF "Partes" de SIR (el sistema aduanal, SOLLETIX.SIR), el que llama
// MELVIFEN.wmsClases.WCFPartes.PartesClient (contrato WCFPartes.IPartes). Guarda en memoria las partes que
// recibe por CatalogoPartes (crear, actualizar, eliminar) y contesta ConsultarPartes con ellas.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using MELVIFEN.wmsClases.WCFPartes;

namespace SIRPartes
{
    /// <summary>El contrato IPartes del lado del servicio: las mismas acciones y mensajes que usa el cliente.</summary>
    [ServiceContract(Name = "IPartes", Namespace = "http://tempuri.org/")]
    public interface IPartesServicio
    {
        [OperationContract(Action = "http://tempuri.org/IPartes/CatalogoPartes", ReplyAction = "http://tempuri.org/IPartes/CatalogoPartesResponse")]
        CatalogoPartesResponse CatalogoPartes(CatalogoPartesRequest request);

        [OperationContract(Action = "http://tempuri.org/IPartes/ConsultarPartes", ReplyAction = "http://tempuri.org/IPartes/ConsultarPartesResponse")]
        Parte[] ConsultarPartes(FiltroPartes ValorFiltro, TipoBusqueda tipoBusqueda);
    }

    public class Partes : IPartesServicio
    {
        private static readonly Dictionary<string, Parte> catalogo = new Dictionary<string, Parte>(StringComparer.OrdinalIgnoreCase);
        private static int consecutivo = 0;

        public CatalogoPartesResponse CatalogoPartes(CatalogoPartesRequest request)
        {
            List<ErrorValidacionPartes> errores = new List<ErrorValidacionPartes>();
            IdentificadoresParte identificadores = new IdentificadoresParte();

            lock (catalogo)
            {
                foreach (Parte p in request.lstPartes ?? new Parte[0])
                {
                    string sParte = (p.sParte ?? "").Trim();
                    if (sParte.Length == 0)
                    {
                        errores.Add(new ErrorValidacionPartes { sParte = sParte, sError = "La parte es un dato requerido" });
                        continue;
                    }

                    switch (request.eAction)
                    {
                        case MELVIFEN.wmsClases.WCFPartes.Action.Crear:
                            if (catalogo.ContainsKey(sParte))
                            {
                                errores.Add(new ErrorValidacionPartes { sParte = sParte, sError = "La parte " + sParte + " ya existe" });
                                continue;
                            }
                            p.nIdParte99 = ++consecutivo;
                            p.dFechaAlta = DateTime.Now;
                            break;
                        case MELVIFEN.wmsClases.WCFPartes.Action.Actualizar:
                            p.nIdParte99 = catalogo.ContainsKey(sParte) ? catalogo[sParte].nIdParte99 : ++consecutivo;
                            break;
                        case MELVIFEN.wmsClases.WCFPartes.Action.Eliminar:
                            if (!catalogo.Remove(sParte))
                                errores.Add(new ErrorValidacionPartes { sParte = sParte, sError = "La parte " + sParte + " no existe" });
                            continue;
                    }

                    p.dFechaEdicion = DateTime.Now;
                    catalogo[sParte] = p;
                    identificadores.sParte = sParte;
                    identificadores.sFraccion = p.sFraccion;
                }
            }

            return new CatalogoPartesResponse(errores.ToArray(), identificadores);
        }

        public Parte[] ConsultarPartes(FiltroPartes ValorFiltro, TipoBusqueda tipoBusqueda)
        {
            FiltroPartes f = ValorFiltro ?? new FiltroPartes();

            lock (catalogo)
            {
                return catalogo.Values.Where(p =>
                {
                    switch (tipoBusqueda)
                    {
                        case TipoBusqueda.Parte: return string.Equals(p.sParte, f.sParte, StringComparison.OrdinalIgnoreCase);
                        case TipoBusqueda.Fraccion: return p.sFraccion == f.sFraccion;
                        case TipoBusqueda.Descripcion: return (p.sDescripcionAA ?? "").IndexOf(f.sDescripcionAA ?? "", StringComparison.OrdinalIgnoreCase) >= 0;
                        case TipoBusqueda.PaisOrigen: return p.nIdPaisOriDest01 == f.nIdPaisOriDest01;
                        case TipoBusqueda.Cliente: return (p.lstRelacClienteParte ?? new string[0]).Intersect(f.lstRelacClienteParte ?? new string[0]).Any();
                        case TipoBusqueda.Proveedor: return p.nIdProveedor42 == f.nIdProveedor42;
                    }
                    return false;
                }).ToArray();
            }
        }
    }
}
