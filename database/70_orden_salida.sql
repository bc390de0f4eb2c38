-- Órdenes de salida (MELVIFEN_Prc_OrdenSalidaCabEs, MELVIFEN_Prc_OrdenSalidaCabEditEs, MELVIFEN_Prc_OrdenSalidaDetEditEs):
-- catálogos de la orden, clientes con direcciones y contactos, productos con existencia, kits, favoritos,
-- las órdenes y sus partidas, la validación de disponible, el envío a operación (Wst_44 a PRIRORIX) y
-- el correo a customer.

-- Catálogos de la cuenta
CREATE TABLE IF NOT EXISTS fh_lorrenia.melvifen_gestionparametro (
    pag_parametro varchar(100) PRIMARY KEY,
    pag_valor varchar(500)
);

CREATE TABLE IF NOT EXISTS fh_lorrenia.melvifen_cedis (
    id_cedis int PRIMARY KEY,
    cedis_descripcion varchar(100) NOT NULL,
    cedis_default int DEFAULT 0
);

CREATE TABLE IF NOT EXISTS fh_lorrenia.melvifen_prioridad (
    id_prioridad int PRIMARY KEY,
    pri_nombre varchar(50) NOT NULL
);

CREATE TABLE IF NOT EXISTS fh_lorrenia.melvifen_transportista (
    id_transportista int PRIMARY KEY,
    tra_descripcion varchar(100) NOT NULL
);

CREATE TABLE IF NOT EXISTS fh_lorrenia.melvifen_procedimiento (
    id_procedimiento int PRIMARY KEY,
    pro_nombre varchar(100) NOT NULL,
    pro_tipo char(1) NOT NULL
);

CREATE TABLE IF NOT EXISTS fh_lorrenia.melvifen_estatus (
    id_estatus int PRIMARY KEY,
    est_nombre varchar(50) NOT NULL
);
ALTER TABLE fh_lorrenia.melvifen_estatus ADD COLUMN IF NOT EXISTS est_tipo int;

-- Clientes (entidades de negocio), sus direcciones de entrega con contacto y tiempos de servicio
CREATE TABLE IF NOT EXISTS fh_lorrenia.melvifen_entidadnegocio (
    id_entidadnegocio int PRIMARY KEY,
    ene_razonsocial varchar(150) NOT NULL
);
ALTER TABLE fh_lorrenia.melvifen_entidadnegocio ADD COLUMN IF NOT EXISTS id_entidadnegociotipo int;

CREATE TABLE IF NOT EXISTS fh_lorrenia.melvifen_entidadnegociodireccion (
    id_entidadnegociodireccion serial PRIMARY KEY,
    id_entidadnegocio int NOT NULL
);
ALTER TABLE fh_lorrenia.melvifen_entidadnegociodireccion
    ADD COLUMN IF NOT EXISTS end_calle varchar(250),
    ADD COLUMN IF NOT EXISTS end_cp varchar(10),
    ADD COLUMN IF NOT EXISTS end_contacto varchar(100),
    ADD COLUMN IF NOT EXISTS end_email varchar(100),
    ADD COLUMN IF NOT EXISTS id_pais varchar(3),
    ADD COLUMN IF NOT EXISTS end_pais varchar(50),
    ADD COLUMN IF NOT EXISTS end_horasservicio int DEFAULT 0,
    ADD COLUMN IF NOT EXISTS end_minutosservicio int DEFAULT 0,
    ADD COLUMN IF NOT EXISTS end_horasserviciosur int DEFAULT 0,
    ADD COLUMN IF NOT EXISTS end_minutosserviciosur int DEFAULT 0,
    ADD COLUMN IF NOT EXISTS id_estatus int DEFAULT 1;

-- Productos, kits (un producto con sus componentes) y existencia disponible por partida de entrada
CREATE TABLE IF NOT EXISTS fh_lorrenia.melvifen_producto (
    id_producto int PRIMARY KEY
);
ALTER TABLE fh_lorrenia.melvifen_producto
    ADD COLUMN IF NOT EXISTS prd_claveproducto varchar(50),
    ADD COLUMN IF NOT EXISTS prd_descripcion varchar(200);

CREATE TABLE IF NOT EXISTS fh_lorrenia.melvifen_ordenentradadetalle (
    id_ordenentradadetalle serial PRIMARY KEY
);
ALTER TABLE fh_lorrenia.melvifen_ordenentradadetalle
    ADD COLUMN IF NOT EXISTS id_producto int,
    ADD COLUMN IF NOT EXISTS oed_cantidadrecibida numeric(18, 4) DEFAULT 0,
    ADD COLUMN IF NOT EXISTS oed_cantidaddisponible numeric(18, 3) DEFAULT 0;

CREATE TABLE IF NOT EXISTS fh_lorrenia.melvifen_personaproductofavorito (
    id_persona int NOT NULL,
    id_producto int NOT NULL,
    id_estatus int NOT NULL,
    id_personausuario int,
    ppf_fecharegistro timestamp DEFAULT now(),
    PRIMARY KEY (id_persona, id_producto)
);

-- Órdenes de salida (ticket = ID_Incidencia de fh_gestion.fh_incidencia) y sus partidas

CREATE TABLE IF NOT EXISTS fh_lorrenia.melvifen_ordensalida (
    id_ordensalida serial PRIMARY KEY,
    id_incidencia varchar(20) NOT NULL UNIQUE
);
ALTER TABLE fh_lorrenia.melvifen_ordensalida
    ADD COLUMN IF NOT EXISTS id_personaentidad int,
    ADD COLUMN IF NOT EXISTS id_personausuario int,
    ADD COLUMN IF NOT EXISTS osa_referencia varchar(100) DEFAULT '',
    ADD COLUMN IF NOT EXISTS id_entidadnegocioclienteorigen int,
    ADD COLUMN IF NOT EXISTS id_entidadnegociodireccionorigen int,
    ADD COLUMN IF NOT EXISTS id_entidadnegocioclientedestino int,
    ADD COLUMN IF NOT EXISTS id_entidadnegociodirecciondestino int,
    ADD COLUMN IF NOT EXISTS id_entidadnegociorelacionada int,
    ADD COLUMN IF NOT EXISTS id_procedimientoalmacen int,
    ADD COLUMN IF NOT EXISTS id_procedimientodistribucion int,
    ADD COLUMN IF NOT EXISTS id_transportista int,
    ADD COLUMN IF NOT EXISTS id_estatus int,
    ADD COLUMN IF NOT EXISTS id_cedis int,
    ADD COLUMN IF NOT EXISTS id_prioridad int,
    ADD COLUMN IF NOT EXISTS osa_observaciones varchar(500),
    ADD COLUMN IF NOT EXISTS osa_area varchar(100),
    ADD COLUMN IF NOT EXISTS osa_areacontacto varchar(100),
    ADD COLUMN IF NOT EXISTS osa_contactoentrega varchar(100),
    ADD COLUMN IF NOT EXISTS osa_fecharegistro timestamp DEFAULT now(),
    ADD COLUMN IF NOT EXISTS osa_fechaembarque timestamp,
    ADD COLUMN IF NOT EXISTS osa_fechacompromisoinicio timestamp,
    ADD COLUMN IF NOT EXISTS osa_fechacompromisotermino timestamp,
    ADD COLUMN IF NOT EXISTS osa_fechaenvio timestamp,
    ADD COLUMN IF NOT EXISTS osa_referenciawst44 varchar(100),
    ADD COLUMN IF NOT EXISTS osa_correocustomer timestamp;

CREATE TABLE IF NOT EXISTS fh_lorrenia.melvifen_ordensalidadetalle (
    id_ordensalidadetalle serial PRIMARY KEY,
    id_incidencia varchar(20) NOT NULL,
    id_producto int NOT NULL
);
ALTER TABLE fh_lorrenia.melvifen_ordensalidadetalle
    ADD COLUMN IF NOT EXISTS osd_cantidad numeric(18, 3) DEFAULT 0,
    ADD COLUMN IF NOT EXISTS osd_cantidadapartado numeric(18, 3) DEFAULT 0,
    ADD COLUMN IF NOT EXISTS osd_cantidadescaneada numeric(18, 3) DEFAULT 0,
    ADD COLUMN IF NOT EXISTS osd_lote varchar(50) DEFAULT '',
    ADD COLUMN IF NOT EXISTS osd_serie varchar(50) DEFAULT '',
    ADD COLUMN IF NOT EXISTS id_personausuario int,
    ADD COLUMN IF NOT EXISTS osd_fecharegistro timestamp DEFAULT now();

-- Mensajes de las transacciones de servicio web enviados a otros sistemas (Wst_44 a PRIRORIX)
CREATE TABLE IF NOT EXISTS fh_lorrenia.melvifen_xml_saliente (
    id_xml_saliente serial PRIMARY KEY,
    id_incidencia varchar(20),
    xms_transaccion varchar(20),
    xms_xml text,
    xms_respuesta text,
    id_personausuario int,
    xms_fecharegistro timestamp DEFAULT now()
);

-- Catálogos para los combos -------------------------------------------------------------------------------

CREATE OR REPLACE FUNCTION public.sp_MELVIFEN_ConsultaCedis(pDescripcion varchar DEFAULT '', pEnlazarCombo int DEFAULT 1)
RETURNS TABLE ("ID_Cedis" int, "Cedis_Descripcion" varchar, "Cedis_Default" int)
LANGUAGE sql STABLE AS $$
    SELECT c.id_cedis, c.cedis_descripcion, c.cedis_default FROM melvifen_cedis c
    WHERE c.cedis_descripcion ILIKE '%' || coalesce(pDescripcion, '') || '%'
    ORDER BY c.id_cedis;
$$;

CREATE OR REPLACE FUNCTION public.sp_MELVIFEN_ConsultaCatPrioridad(id_personausuario int DEFAULT NULL)
RETURNS TABLE ("ID_Prioridad" int, "Pri_Nombre" varchar)
LANGUAGE sql STABLE AS $$
    SELECT p.id_prioridad, p.pri_nombre FROM melvifen_prioridad p ORDER BY p.id_prioridad;
$$;

CREATE OR REPLACE FUNCTION public.sp_MELVIFEN_ConsultaCatTransportista(pParaCombo int DEFAULT 1,
    pID_Transportista int DEFAULT -88888, pDescripcion varchar DEFAULT '')
RETURNS TABLE ("ID_Transportista" int, "Tra_Descripcion" varchar)
LANGUAGE sql STABLE AS $$
    SELECT t.id_transportista, t.tra_descripcion FROM melvifen_transportista t
    WHERE (pID_Transportista = -88888 OR t.id_transportista = pID_Transportista)
      AND t.tra_descripcion ILIKE '%' || coalesce(pDescripcion, '') || '%'
    ORDER BY t.id_transportista;
$$;

-- Procedimientos de salida (S) o de distribución (D); para combo, con el renglón "Seleccione..." (-1) primero.
CREATE OR REPLACE FUNCTION public.sp_MELVIFEN_ConsultaCatProcedimientos(paracombo int DEFAULT 1, tipo varchar DEFAULT NULL,
    id_procedimiento int DEFAULT NULL, id_personausuario int DEFAULT NULL)
RETURNS TABLE ("ID_Procedimiento" int, "Pro_Nombre" varchar)
LANGUAGE sql STABLE AS $$
    SELECT -1, 'Seleccione...'::varchar WHERE sp_MELVIFEN_ConsultaCatProcedimientos.paracombo = 1
    UNION ALL
    (SELECT p.id_procedimiento, p.pro_nombre FROM melvifen_procedimiento p
     WHERE p.pro_tipo = sp_MELVIFEN_ConsultaCatProcedimientos.tipo
       AND (sp_MELVIFEN_ConsultaCatProcedimientos.id_procedimiento IS NULL
            OR p.id_procedimiento = sp_MELVIFEN_ConsultaCatProcedimientos.id_procedimiento)
     ORDER BY p.id_procedimiento);
$$;

CREATE OR REPLACE FUNCTION public.sp_MELVIFEN_ConsultaCatProcedimientos_Mobil(paracombo int DEFAULT 1, tipo varchar DEFAULT NULL,
    id_procedimiento int DEFAULT NULL, id_personausuario int DEFAULT NULL)
RETURNS TABLE ("ID_Procedimiento" int, "Pro_Nombre" varchar)
LANGUAGE sql STABLE AS $$
    SELECT * FROM public.sp_MELVIFEN_ConsultaCatProcedimientos(paracombo, tipo, id_procedimiento, id_personausuario);
$$;

-- Estatus de la orden (ParaCombo 2): con "Seleccione..." (-1) primero.
CREATE OR REPLACE FUNCTION public.sp_MELVIFEN_ConsultaCatEstatus(paracombo int DEFAULT 2, id_estatus int DEFAULT -88888,
    descripcion varchar DEFAULT '', id_procedimiento int DEFAULT NULL)
RETURNS TABLE ("ID_Estatus" int, "Est_Nombre" varchar)
LANGUAGE sql STABLE AS $$
    SELECT -1, 'Seleccione...'::varchar
    UNION ALL
    (SELECT e.id_estatus, e.est_nombre FROM melvifen_estatus e
     WHERE e.est_tipo = sp_MELVIFEN_ConsultaCatEstatus.paracombo
       AND e.est_nombre ILIKE '%' || coalesce(sp_MELVIFEN_ConsultaCatEstatus.descripcion, '') || '%'
     ORDER BY e.id_estatus);
$$;

-- Clientes por su número o por parte de su razón social.
CREATE OR REPLACE FUNCTION public.sp_MELVIFEN_ConsultaCatCliente(pParaCombo int DEFAULT 1, pID_EntidadNegocio int DEFAULT -88888,
    pBusqueda varchar DEFAULT '')
RETURNS TABLE ("ID_EntidadNegocio" int, "Ene_RazonSocial" varchar)
LANGUAGE sql STABLE AS $$
    SELECT e.id_entidadnegocio, e.ene_razonsocial FROM melvifen_entidadnegocio e
    WHERE (pID_EntidadNegocio = -88888 OR e.id_entidadnegocio = pID_EntidadNegocio)
      AND (e.id_entidadnegocio::text = trim(coalesce(pBusqueda, ''))
           OR e.ene_razonsocial ILIKE '%' || trim(coalesce(pBusqueda, '')) || '%')
    ORDER BY e.ene_razonsocial;
$$;

-- Tipo 1: las direcciones del cliente; tipo 2: el contacto de una dirección.
CREATE OR REPLACE FUNCTION public.sp_MELVIFEN_EntidadNegocioDireccionConsulta(pID_EntidadNegocio int, pID_EntidadNegocioDireccion int, pTipo int)
RETURNS TABLE ("ID_EntidadNegocioDireccion" int, "End_Calle" varchar, "End_CP" varchar, "End_Contacto" varchar)
LANGUAGE sql STABLE AS $$
    SELECT d.id_entidadnegociodireccion, d.end_calle, d.end_cp, d.end_contacto
    FROM melvifen_entidadnegociodireccion d
    WHERE d.id_entidadnegocio = pID_EntidadNegocio AND coalesce(d.id_estatus, 1) = 1
      AND (pTipo = 1 OR d.id_entidadnegociodireccion = pID_EntidadNegocioDireccion)
    ORDER BY d.id_entidadnegociodireccion;
$$;

-- Alta de una dirección de entrega del cliente.
CREATE OR REPLACE FUNCTION public.sp_MELVIFEN_EntidadNegocioDireccion(optweb int DEFAULT 1, id_entidadnegocio int DEFAULT NULL,
    id_entidadnegociodireccion int DEFAULT NULL, id_estatus int DEFAULT NULL, id_pais varchar DEFAULT NULL,
    id_estado int DEFAULT NULL, id_personausuario int DEFAULT NULL, end_calle varchar DEFAULT NULL, end_cp varchar DEFAULT NULL,
    end_telefono varchar DEFAULT NULL, end_telefono2 varchar DEFAULT NULL, end_telefono3 varchar DEFAULT NULL,
    end_nocelular varchar DEFAULT NULL, end_fax varchar DEFAULT NULL, end_contacto varchar DEFAULT NULL,
    end_contacto2 varchar DEFAULT NULL, end_contacto3 varchar DEFAULT NULL, end_email varchar DEFAULT NULL,
    end_referencia varchar DEFAULT NULL, id_entidadnegociopartner int DEFAULT NULL,
    id_entidadnegociopartnerdireccion int DEFAULT NULL, id_zona int DEFAULT NULL, id_delegacionmunicipio int DEFAULT NULL,
    id_colonia int DEFAULT NULL, end_confirmado int DEFAULT NULL, end_pais varchar DEFAULT NULL, end_estado varchar DEFAULT NULL,
    end_ciudad varchar DEFAULT NULL, end_colonia varchar DEFAULT NULL, end_numero varchar DEFAULT NULL,
    end_contactoterciado varchar DEFAULT NULL, end_area varchar DEFAULT NULL, end_zonacliente varchar DEFAULT NULL,
    ene_referencia varchar DEFAULT NULL)
RETURNS TABLE ("Error" int, "ErrorDesc" varchar, "ID_EntidadNegocioDireccion" int)
LANGUAGE plpgsql AS $$
#variable_conflict use_column
DECLARE
    vCliente ALIAS FOR $2;
    vCalle ALIAS FOR $8;
    vCP ALIAS FOR $9;
    vContacto ALIAS FOR $15;
    vPais ALIAS FOR $5;
    vNueva int;
BEGIN
    IF vCliente IS NULL OR NOT EXISTS (SELECT 1 FROM melvifen_entidadnegocio e WHERE e.id_entidadnegocio = vCliente) THEN
        RETURN QUERY SELECT 1, 'Es necesario el cliente destino.'::varchar, NULL::int;
        RETURN;
    END IF;
    IF coalesce(trim(vCalle), '') = '' THEN
        RETURN QUERY SELECT 1, 'Es necesaria la calle de la dirección.'::varchar, NULL::int;
        RETURN;
    END IF;
    INSERT INTO melvifen_entidadnegociodireccion (id_entidadnegocio, end_calle, end_cp, end_contacto, id_pais, end_pais)
    VALUES (vCliente, vCalle, vCP, vContacto, vPais, vPais)
    RETURNING id_entidadnegociodireccion INTO vNueva;
    RETURN QUERY SELECT 0, 'Dirección guardada.'::varchar, vNueva;
END $$;

-- Productos disponibles para la orden -----------------------------------------------------------------------

-- Cantidad disponible de un producto: su existencia, o la de sus componentes si es un kit.
CREATE OR REPLACE FUNCTION public.fn_melvifen_disponible(pID_Producto int)
RETURNS numeric LANGUAGE sql STABLE AS $$
    SELECT CASE WHEN EXISTS (SELECT 1 FROM melvifen_productokitdetalle k WHERE k.id_productokit = pID_Producto)
        THEN (SELECT coalesce(min(floor(coalesce((SELECT sum(e.oed_cantidaddisponible) FROM melvifen_ordenentradadetalle e
                                                  WHERE e.id_producto = k.id_producto), 0) / k.pkd_cantidad)), 0)
              FROM melvifen_productokitdetalle k WHERE k.id_productokit = pID_Producto)
        ELSE (SELECT coalesce(sum(e.oed_cantidaddisponible), 0) FROM melvifen_ordenentradadetalle e
              WHERE e.id_producto = pID_Producto)
    END;
$$;

-- Dos resultados: los productos que coinciden con la clave o la descripción (sin búsqueda, los favoritos del
-- usuario) con su disponible (como texto: la página lo lee en una propiedad string), y los componentes del kit indicado.
CREATE OR REPLACE FUNCTION public.sp_MELVIFEN_Producto_Disponible(prd_claveproducto varchar DEFAULT NULL,
    id_productofamiliaconsultadetalle int DEFAULT NULL, id_personausuario int DEFAULT NULL,
    id_procedimientodistribucion int DEFAULT NULL, id_entidadnegocio int DEFAULT NULL, id_entidadnegociodireccion int DEFAULT NULL)
RETURNS SETOF refcursor LANGUAGE plpgsql AS $$
DECLARE
    vBusqueda varchar := trim(coalesce($1, ''));
    vKit int := $2;
    vUsuario int := $3;
    cProductos refcursor := 'productos';
    cKit refcursor := 'detallekit';
BEGIN
    OPEN cProductos FOR
        SELECT p.id_producto AS "ID_Producto", p.prd_claveproducto AS "Prd_ClaveProducto", p.prd_descripcion AS "Prd_Descripcion",
            (p.prd_claveproducto || ' - ' || p.prd_descripcion)::varchar AS "Concatenacion",
            trim_scale(public.fn_melvifen_disponible(p.id_producto))::varchar AS "Oed_CantidadDisponible",
            ''::varchar AS "TiempoEstimado",
            CASE WHEN EXISTS (SELECT 1 FROM melvifen_productokitdetalle k WHERE k.id_productokit = p.id_producto)
                 THEN p.id_producto ELSE 0 END AS "ID_ProductoKit",
            0 AS "ID_ProductoKitFamilia",
            (f.id_estatus = 1) AS "Favorito"
        FROM melvifen_producto p
        LEFT JOIN melvifen_personaproductofavorito f ON f.id_producto = p.id_producto AND f.id_persona = vUsuario
        WHERE (vBusqueda <> '' AND (p.prd_claveproducto ILIKE '%' || vBusqueda || '%' OR p.prd_descripcion ILIKE '%' || vBusqueda || '%'))
           OR (vBusqueda = '' AND (vUsuario IS NULL OR f.id_estatus = 1))
        ORDER BY p.prd_claveproducto;
    RETURN NEXT cProductos;
    OPEN cKit FOR
        SELECT k.id_productokit AS "ID_ProductoKit", c.id_producto AS "ID_Producto", c.prd_claveproducto AS "Prd_ClaveProducto",
            c.prd_descripcion AS "Prd_Descripcion", k.pkd_cantidad AS "Pkd_Cantidad",
            public.fn_melvifen_disponible(c.id_producto) AS "Oed_CantidadDisponible"
        FROM melvifen_productokitdetalle k JOIN melvifen_producto c ON c.id_producto = k.id_producto
        WHERE k.id_productokit = vKit
        ORDER BY c.prd_claveproducto;
    RETURN NEXT cKit;
END $$;

CREATE OR REPLACE FUNCTION public.sp_MELVIFEN_OrdenEntradaDetalle_Producto_Disponible(id_producto int DEFAULT NULL)
RETURNS TABLE ("Oed_CantidadDisponible" numeric)
LANGUAGE sql STABLE AS $$
    SELECT public.fn_melvifen_disponible($1);
$$;

-- Favoritos: todos los productos con el estatus del favorito de la persona (1 favorito, 2 no).
CREATE OR REPLACE FUNCTION public.sp_MELVIFEN_PersonaProductoFavorito_Consulta(id_persona int DEFAULT NULL)
RETURNS TABLE ("ID_Producto" int, "Prd_ClaveProducto" varchar, "Prd_Descripcion" varchar, "ID_Estatus" int)
LANGUAGE sql STABLE AS $$
    SELECT p.id_producto, p.prd_claveproducto, p.prd_descripcion, coalesce(f.id_estatus, 2)
    FROM melvifen_producto p
    LEFT JOIN melvifen_personaproductofavorito f ON f.id_producto = p.id_producto AND f.id_persona = $1
    ORDER BY p.prd_claveproducto;
$$;

CREATE OR REPLACE FUNCTION public.sp_MELVIFEN_PersonaProductoFavorito(id_estatus int DEFAULT NULL, id_personausuario int DEFAULT NULL,
    id_persona int DEFAULT NULL, id_producto int DEFAULT NULL)
RETURNS TABLE ("Error" int, "ErrorDesc" varchar)
LANGUAGE plpgsql AS $$
#variable_conflict use_column
BEGIN
    IF $3 IS NULL OR $4 IS NULL OR $1 IS NULL THEN
        RETURN QUERY SELECT 1, 'Faltan la persona, el producto o el estatus del favorito.'::varchar;
        RETURN;
    END IF;
    INSERT INTO melvifen_personaproductofavorito (id_persona, id_producto, id_estatus, id_personausuario)
    VALUES ($3, $4, $1, $2)
    ON CONFLICT (id_persona, id_producto) DO UPDATE
        SET id_estatus = EXCLUDED.id_estatus, id_personausuario = EXCLUDED.id_personausuario, ppf_fecharegistro = now();
    RETURN QUERY SELECT 0, 'Favoritos guardados.'::varchar;
END $$;

-- Órdenes de salida ---------------------------------------------------------------------------------------------

-- Tiempo estimado de servicio (SLA) a la dirección de entrega: la de la orden, o la indicada.
CREATE OR REPLACE FUNCTION public.sp_MELVIFEN_OrdenSalida_Mobil_TiempoEstimadoServicio(id_incidencia varchar DEFAULT NULL,
    id_entidadnegocio int DEFAULT NULL, id_entidadnegociodireccion int DEFAULT NULL)
RETURNS TABLE ("HorasServicio" int, "MinutosServicio" int, "HorasServicioFH_Sur" int, "MinutosServicioFH_Sur" int,
    "Osa_TiempoEstimadoServicio" varchar, "Osa_TiempoEstimadoServicioFH_Sur" varchar)
LANGUAGE sql STABLE AS $$
    SELECT d.end_horasservicio, d.end_minutosservicio, d.end_horasserviciosur, d.end_minutosserviciosur,
        (d.end_horasservicio || ' hrs. ' || d.end_minutosservicio || ' min.')::varchar,
        (d.end_horasserviciosur || ' hrs. ' || d.end_minutosserviciosur || ' min.')::varchar
    FROM melvifen_entidadnegociodireccion d
    WHERE d.id_entidadnegociodireccion = coalesce(
        (SELECT o.id_entidadnegociodirecciondestino FROM melvifen_ordensalida o WHERE o.id_incidencia = $1), $3);
$$;

-- Las órdenes por ticket o referencia (parte), fechas de registro y estatus; la del ticket buscado, primero.
CREATE OR REPLACE FUNCTION public.sp_MELVIFEN_OrdenSalidaCabConsulta_Mobil(referencia varchar DEFAULT NULL,
    fechainicio timestamp DEFAULT NULL, fechatermino timestamp DEFAULT NULL, estatussalida int DEFAULT NULL,
    id_persona int DEFAULT NULL, id_roll int DEFAULT NULL)
RETURNS TABLE ("ID_Incidencia" varchar, "Osa_Referencia" varchar, "Osa_FechaRegistro" timestamp, "ClienteDestino" varchar,
    "DireccionDestino" varchar, "Pri_Nombre" varchar, "Osa_TiempoEstimadoServicio" varchar, "Est_Nombre" varchar,
    "Pro_Nombre" varchar, "ID_Estatus" int, "ID_Cedis" int, "ID_Prioridad" int, "ID_ProcedimientoAlmacen" int,
    "ID_ProcedimientoDistribucion" int, "ID_Transportista" int, "Osa_Observaciones" varchar,
    "ID_EntidadNegocioClienteOrigen" int, "ID_EntidadNegocioDireccionOrigen" int, "ID_EntidadNegocioClienteDestino" int,
    "ID_EntidadNegocioDireccionDestino" int, "ID_EntidadNegocioRelacionada" int, "Osa_FechaEmbarque" timestamp,
    "Osa_FechaCompromisoInicio" timestamp, "Osa_FechaCompromisoTermino" timestamp, "Osa_Area" varchar,
    "Osa_AreaContacto" varchar, "Osa_ContactoEntrega" varchar, "Osa_ReferenciaWst44" varchar)
LANGUAGE sql STABLE AS $$
    SELECT o.id_incidencia, o.osa_referencia, o.osa_fecharegistro, c.ene_razonsocial, d.end_calle, p.pri_nombre,
        CASE WHEN o.id_prioridad = 1 THEN (d.end_horasservicio || ' hrs. ' || d.end_minutosservicio || ' min.') END::varchar,
        e.est_nombre, pr.pro_nombre, o.id_estatus, o.id_cedis, o.id_prioridad, coalesce(o.id_procedimientoalmacen, -1),
        coalesce(o.id_procedimientodistribucion, -1), o.id_transportista, o.osa_observaciones,
        o.id_entidadnegocioclienteorigen, o.id_entidadnegociodireccionorigen, o.id_entidadnegocioclientedestino,
        o.id_entidadnegociodirecciondestino, coalesce(o.id_entidadnegociorelacionada, 0), o.osa_fechaembarque,
        o.osa_fechacompromisoinicio, o.osa_fechacompromisotermino, o.osa_area, o.osa_areacontacto, o.osa_contactoentrega,
        o.osa_referenciawst44
    FROM melvifen_ordensalida o
    LEFT JOIN melvifen_entidadnegocio c ON c.id_entidadnegocio = o.id_entidadnegocioclientedestino
    LEFT JOIN melvifen_entidadnegociodireccion d ON d.id_entidadnegociodireccion = o.id_entidadnegociodirecciondestino
    LEFT JOIN melvifen_prioridad p ON p.id_prioridad = o.id_prioridad
    LEFT JOIN melvifen_estatus e ON e.id_estatus = o.id_estatus
    LEFT JOIN melvifen_procedimiento pr ON pr.id_procedimiento = o.id_procedimientodistribucion
    WHERE ($1 IS NULL OR o.id_incidencia ILIKE '%' || trim($1) || '%' OR o.osa_referencia ILIKE '%' || trim($1) || '%')
      AND ($2 IS NULL OR o.osa_fecharegistro >= $2)
      AND ($3 IS NULL OR o.osa_fecharegistro < $3 + interval '1 day')
      AND ($4 IS NULL OR o.id_estatus = $4)
    ORDER BY (o.id_incidencia = trim(coalesce($1, ''))) DESC, o.osa_fecharegistro DESC, o.id_incidencia DESC;
$$;

-- Alta (ticket vacío) o cambio de la orden; la prioridad 1 fija la fecha compromiso con el tiempo de servicio
-- de la dirección de entrega.
CREATE OR REPLACE FUNCTION public.sp_MELVIFEN_OrdenSalidaCab_Mobil(id_incidencia varchar DEFAULT '', id_incidenciapadre text DEFAULT NULL,
    id_personaentidad int DEFAULT NULL, id_personausuario int DEFAULT NULL, id_personacontactocallcenter text DEFAULT NULL,
    id_entidadnegocioclienteorigen int DEFAULT NULL, id_entidadnegocioclientedestino int DEFAULT NULL,
    id_entidadnegociodireccionorigen int DEFAULT NULL, id_entidadnegociodirecciondestino int DEFAULT NULL,
    id_entidadnegociodireccionconfirmado text DEFAULT NULL, id_vehiculo text DEFAULT NULL, id_zonaentrega text DEFAULT NULL,
    id_procedimientoalmacen int DEFAULT NULL, id_procedimientodistribucion int DEFAULT NULL, id_unidadmedida text DEFAULT NULL,
    id_carrier int DEFAULT NULL, id_estatus int DEFAULT NULL, id_almacen text DEFAULT NULL, id_almacenldd text DEFAULT NULL,
    id_tiposerviciodistribucion text DEFAULT NULL, id_tipoenvio text DEFAULT NULL, id_ingeniero text DEFAULT NULL,
    id_entidadnegocioclientepartner text DEFAULT NULL, osa_area varchar DEFAULT NULL, osa_contactoarea varchar DEFAULT NULL,
    id_formapago text DEFAULT NULL, id_prioridad int DEFAULT NULL, osa_orden text DEFAULT NULL,
    osa_fechaembarque timestamp DEFAULT NULL, osa_fechacompromisoinicio timestamp DEFAULT NULL,
    osa_fechacompromisotermino timestamp DEFAULT NULL, osa_fecharecoleccion text DEFAULT NULL, osa_guia text DEFAULT NULL,
    osa_cantidad text DEFAULT NULL, osa_peso text DEFAULT NULL, osa_restricciontraccam text DEFAULT NULL,
    osa_materialpeligroso text DEFAULT NULL, osa_observaciones varchar DEFAULT NULL, osa_mayoristaminorista text DEFAULT NULL,
    osa_importaexporta text DEFAULT NULL, osa_montoimportaexporta text DEFAULT NULL, osa_referencia varchar DEFAULT NULL,
    osa_facturarbultos text DEFAULT NULL, osa_facturarfh text DEFAULT NULL, osa_ldd_kilometraje text DEFAULT NULL,
    osa_ldd_autorizacion text DEFAULT NULL, osa_ldd_fechaautoriza text DEFAULT NULL, osa_tarimadoc text DEFAULT NULL,
    id_tiposerviciodistribucionftl text DEFAULT NULL, osa_tipomaterialpeligroso text DEFAULT NULL,
    osa_equiposeguridad text DEFAULT NULL, osa_entregaadetalle text DEFAULT NULL, osa_entregacajacerrada text DEFAULT NULL,
    osa_entregar_facturas text DEFAULT NULL, osa_entregar_ordenesdecompra text DEFAULT NULL,
    osa_entregar_remision text DEFAULT NULL, osa_entregar_hojdeseguridad text DEFAULT NULL,
    osa_entregar_pedimentos text DEFAULT NULL, osa_entregar_packinglist text DEFAULT NULL, osa_entregar_otros text DEFAULT NULL,
    osa_recolectar_imr text DEFAULT NULL, osa_recolectar_folios text DEFAULT NULL, osa_recolectar_gr text DEFAULT NULL,
    osa_recolectar_facturaconfirma text DEFAULT NULL, osa_recolectar_facturaconsello text DEFAULT NULL,
    osa_recolectar_talondeembarque text DEFAULT NULL, osa_recolectar_guiadeembarque text DEFAULT NULL,
    osa_recolectar_notadentrega text DEFAULT NULL, osa_recolectar_pedimentos text DEFAULT NULL,
    osa_instruccionesespecialesentrega text DEFAULT NULL, osa_control text DEFAULT NULL, osa_salesorder text DEFAULT NULL,
    osa_pedido text DEFAULT NULL, osa_pedimento text DEFAULT NULL, osa_volumen text DEFAULT NULL, osa_piezas text DEFAULT NULL,
    osa_bultos text DEFAULT NULL, osa_tarimas text DEFAULT NULL, osa_longitud text DEFAULT NULL, osa_ancho text DEFAULT NULL,
    osa_alto text DEFAULT NULL, osa_entregar_certificadoanalisis text DEFAULT NULL, fechacreacion3b11 text DEFAULT NULL,
    premium text DEFAULT NULL, impsal_contacto varchar DEFAULT NULL, id_vehiculofamilia text DEFAULT NULL,
    id_valorgrupo text DEFAULT NULL, id_entidadnegocioresponsable text DEFAULT NULL, id_estadoorigen text DEFAULT NULL,
    id_estadodestino text DEFAULT NULL, id_tiposerviciofacturacion text DEFAULT NULL, id_zona text DEFAULT NULL,
    id_cedis int DEFAULT NULL, osa_flejado text DEFAULT NULL, id_entidadnegociofacturar text DEFAULT NULL,
    id_incidenciaordenembarque text DEFAULT NULL, id_entidadnegociorelacionada int DEFAULT NULL)
RETURNS TABLE ("Error" int, "ErrorDes" varchar, "ID_Incidencia" varchar, "Osa_FechaCompromisoInicio" timestamp,
    "Osa_FechaCompromisoTermino" timestamp, "MontoFacturarDist" numeric, "AplicaValidacionFacturacionDist" varchar)
LANGUAGE plpgsql AS $$
#variable_conflict use_column
DECLARE
    f_personaentidad ALIAS FOR id_personaentidad;
    f_personausuario ALIAS FOR id_personausuario;
    f_clienteorigen ALIAS FOR id_entidadnegocioclienteorigen;
    f_clientedestino ALIAS FOR id_entidadnegocioclientedestino;
    f_direccionorigen ALIAS FOR id_entidadnegociodireccionorigen;
    f_direcciondestino ALIAS FOR id_entidadnegociodirecciondestino;
    f_relacionada ALIAS FOR id_entidadnegociorelacionada;
    f_procalmacen ALIAS FOR id_procedimientoalmacen;
    f_procdistribucion ALIAS FOR id_procedimientodistribucion;
    f_carrier ALIAS FOR id_carrier;
    f_estatus ALIAS FOR id_estatus;
    f_cedis ALIAS FOR id_cedis;
    f_prioridad ALIAS FOR id_prioridad;
    f_observaciones ALIAS FOR osa_observaciones;
    f_area ALIAS FOR osa_area;
    f_contactoarea ALIAS FOR osa_contactoarea;
    f_contactoentrega ALIAS FOR impsal_contacto;
    f_fechaembarque ALIAS FOR osa_fechaembarque;
    f_referencia ALIAS FOR osa_referencia;
    vTicket varchar := trim(coalesce(sp_MELVIFEN_OrdenSalidaCab_Mobil.id_incidencia, ''));
    vInicio timestamp := sp_MELVIFEN_OrdenSalidaCab_Mobil.osa_fechacompromisoinicio;
    vTermino timestamp := sp_MELVIFEN_OrdenSalidaCab_Mobil.osa_fechacompromisotermino;
    vHoras int;
    vMinutos int;
BEGIN
    IF f_clientedestino IS NULL OR f_direcciondestino IS NULL THEN
        RETURN QUERY SELECT 1, 'Es necesario el cliente y el lugar de entrega destino.'::varchar, vTicket, NULL::timestamp,
            NULL::timestamp, 0::numeric, ''::varchar;
        RETURN;
    END IF;
    IF vTicket <> '' AND EXISTS (SELECT 1 FROM melvifen_ordensalida o WHERE o.id_incidencia = vTicket AND o.id_estatus = 2) THEN
        RETURN QUERY SELECT 1, ('La orden ' || vTicket || ' ya fue enviada a operación; no se puede cambiar.')::varchar, vTicket,
            NULL::timestamp, NULL::timestamp, 0::numeric, ''::varchar;
        RETURN;
    END IF;
    IF f_prioridad = 1 THEN
        SELECT d.end_horasservicio, d.end_minutosservicio INTO vHoras, vMinutos
        FROM melvifen_entidadnegociodireccion d WHERE d.id_entidadnegociodireccion = f_direcciondestino;
        vInicio := date_trunc('minute', now()) + make_interval(hours => coalesce(vHoras, 0), mins => coalesce(vMinutos, 0));
        vTermino := vInicio;
    END IF;

    IF vTicket = '' THEN
        vTicket := coalesce(f_personaentidad, 0) || '-' || nextval('fh_gestion.fh_incidencia_ticket');
        INSERT INTO fh_gestion.fh_incidencia (id_incidencia, id_entidad, id_almacen)
        VALUES (vTicket, f_personaentidad, (SELECT p.id_almacen FROM melvifen_persona p WHERE p.id_persona = f_personausuario));
        INSERT INTO fh_gestion.fh_incidenciadetalle (id_incidencia, id_proceso) SELECT vTicket, unnest(ARRAY[13, 7, 8]);
        INSERT INTO melvifen_ordensalida (id_incidencia, id_personaentidad, id_personausuario)
        VALUES (vTicket, f_personaentidad, f_personausuario);
    ELSIF NOT EXISTS (SELECT 1 FROM melvifen_ordensalida o WHERE o.id_incidencia = vTicket) THEN
        RETURN QUERY SELECT 1, ('No existe la orden ' || vTicket || '.')::varchar, vTicket, NULL::timestamp, NULL::timestamp,
            0::numeric, ''::varchar;
        RETURN;
    END IF;

    UPDATE melvifen_ordensalida o SET
        osa_referencia = coalesce(f_referencia, ''),
        id_entidadnegocioclienteorigen = f_clienteorigen, id_entidadnegociodireccionorigen = f_direccionorigen,
        id_entidadnegocioclientedestino = f_clientedestino, id_entidadnegociodirecciondestino = f_direcciondestino,
        id_entidadnegociorelacionada = f_relacionada,
        id_procedimientoalmacen = f_procalmacen, id_procedimientodistribucion = f_procdistribucion,
        id_transportista = f_carrier, id_estatus = f_estatus, id_cedis = f_cedis, id_prioridad = f_prioridad,
        osa_observaciones = f_observaciones, osa_area = f_area, osa_areacontacto = f_contactoarea,
        osa_contactoentrega = f_contactoentrega, osa_fechaembarque = f_fechaembarque,
        osa_fechacompromisoinicio = vInicio, osa_fechacompromisotermino = vTermino
    WHERE o.id_incidencia = vTicket;
    UPDATE fh_gestion.fh_incidencia i SET id_procedimiento = f_procdistribucion, inc_identificador = coalesce(f_referencia, '')
    WHERE i.id_incidencia = vTicket;

    RETURN QUERY SELECT 0, ''::varchar, vTicket, vInicio, vTermino, 0::numeric, ''::varchar;
END $$;

-- Partidas de la orden ------------------------------------------------------------------------------------------

CREATE OR REPLACE FUNCTION public.sp_MELVIFEN_OrdenSalidaDetGrid_Mobil(id_incidencia varchar DEFAULT NULL, producto varchar DEFAULT NULL)
RETURNS TABLE ("ID_OrdenSalidaDetalle" int, "ID_Producto" int, "Prd_ClaveProducto" varchar, "Prd_Descripcion" varchar,
    "Osd_Cantidad" numeric, "Osd_CantidadApartado" numeric, "Osd_Lote" varchar, "Osd_Serie" varchar)
LANGUAGE sql STABLE AS $$
    SELECT d.id_ordensalidadetalle, d.id_producto, p.prd_claveproducto, p.prd_descripcion, d.osd_cantidad,
        d.osd_cantidadapartado, d.osd_lote, d.osd_serie
    FROM melvifen_ordensalidadetalle d JOIN melvifen_producto p ON p.id_producto = d.id_producto
    WHERE d.id_incidencia = $1
      AND ($2 IS NULL OR p.prd_claveproducto ILIKE '%' || $2 || '%')
    ORDER BY d.id_ordensalidadetalle;
$$;

-- Partidas agrupadas por producto (las que se muestran en la orden); un kit trae su marca.
CREATE OR REPLACE FUNCTION public.sp_MELVIFEN_OrdenSalidaDetalle_Mobil_Consulta_Agrupado(id_incidencia varchar DEFAULT NULL)
RETURNS TABLE ("ID_Producto" int, "Prd_ClaveProducto" varchar, "Prd_Descripcion" varchar, "Osd_Cantidad" numeric,
    "Oed_CantidadDisponible" numeric, "ID_ProductoKit" int)
LANGUAGE sql STABLE AS $$
    SELECT d.id_producto, p.prd_claveproducto, p.prd_descripcion, sum(d.osd_cantidad),
        public.fn_melvifen_disponible(d.id_producto),
        CASE WHEN EXISTS (SELECT 1 FROM melvifen_productokitdetalle k WHERE k.id_productokit = d.id_producto)
             THEN d.id_producto ELSE 0 END
    FROM melvifen_ordensalidadetalle d JOIN melvifen_producto p ON p.id_producto = d.id_producto
    WHERE d.id_incidencia = $1 AND d.osd_cantidad > 0
    GROUP BY d.id_producto, p.prd_claveproducto, p.prd_descripcion
    ORDER BY min(d.id_ordensalidadetalle);
$$;

-- Detalle de un kit de la orden: sus componentes por la cantidad pedida del kit.
CREATE OR REPLACE FUNCTION public.sp_MELVIFEN_OrdenSalidaDetalle_Mobil_Consulta_DetalleKit(id_incidencia varchar DEFAULT NULL,
    id_productokit int DEFAULT NULL)
RETURNS TABLE ("ID_OrdenSalidaDetalle" int, "ID_Producto" int, "Prd_ClaveProducto" varchar, "Prd_Descripcion" varchar,
    "Osd_Cantidad" numeric, "Osd_CantidadApartado" numeric, "Osd_Lote" varchar, "Osd_Serie" varchar)
LANGUAGE sql STABLE AS $$
    SELECT d.id_ordensalidadetalle, c.id_producto, c.prd_claveproducto, c.prd_descripcion, d.osd_cantidad * k.pkd_cantidad,
        d.osd_cantidadapartado * k.pkd_cantidad, d.osd_lote, d.osd_serie
    FROM melvifen_ordensalidadetalle d
    JOIN melvifen_productokitdetalle k ON k.id_productokit = d.id_producto
    JOIN melvifen_producto c ON c.id_producto = k.id_producto
    WHERE d.id_incidencia = $1 AND d.id_producto = $2 AND d.osd_cantidad > 0
    ORDER BY c.prd_claveproducto;
$$;

-- Guarda la cantidad de un producto (con su lote y serie) en la orden; cantidad 0 quita la partida.
-- No se puede bajar de lo ya escaneado (Error 20) ni cambiar una orden enviada a operación.
CREATE OR REPLACE FUNCTION public.sp_MELVIFEN_OrdenSalidaDet_Mobil(id_ordensalidadetalle bigint DEFAULT NULL,
    id_incidencia varchar DEFAULT NULL, id_personausuario int DEFAULT NULL, id_producto bigint DEFAULT NULL,
    osd_cantidad numeric DEFAULT NULL, id_ordenentradadetalle bigint DEFAULT NULL, osd_cantidadapartado numeric DEFAULT NULL,
    osd_lote varchar DEFAULT NULL, osd_serie varchar DEFAULT NULL)
RETURNS TABLE ("Error" int, "ErrorDesc" varchar)
LANGUAGE plpgsql AS $$
#variable_conflict use_column
DECLARE
    vTicket varchar := trim(coalesce($2, ''));
    vCantidad numeric := coalesce($5, 0);
    vLote varchar := trim(coalesce($8, ''));
    vSerie varchar := trim(coalesce($9, ''));
    vPartida record;
BEGIN
    IF NOT EXISTS (SELECT 1 FROM melvifen_ordensalida o WHERE o.id_incidencia = vTicket) THEN
        RETURN QUERY SELECT 1, 'Primero guarde la orden de salida.'::varchar;
        RETURN;
    END IF;
    IF EXISTS (SELECT 1 FROM melvifen_ordensalida o WHERE o.id_incidencia = vTicket AND o.id_estatus = 2) THEN
        RETURN QUERY SELECT 1, ('La orden ' || vTicket || ' ya fue enviada a operación; no se pueden cambiar sus partidas.')::varchar;
        RETURN;
    END IF;
    IF NOT EXISTS (SELECT 1 FROM melvifen_producto p WHERE p.id_producto = $4) THEN
        RETURN QUERY SELECT 1, 'Es necesario seleccionar un producto.'::varchar;
        RETURN;
    END IF;
    IF vLote = '' AND vSerie = '' THEN
        -- Sin lote ni serie (la orden edita o quita por producto): las partidas del producto, como una.
        SELECT min(d.id_ordensalidadetalle) AS id_ordensalidadetalle, sum(d.osd_cantidadescaneada) AS osd_cantidadescaneada
        INTO vPartida FROM melvifen_ordensalidadetalle d WHERE d.id_incidencia = vTicket AND d.id_producto = $4;
    ELSE
        SELECT * INTO vPartida FROM melvifen_ordensalidadetalle d
        WHERE d.id_incidencia = vTicket AND d.id_producto = $4 AND d.osd_lote = vLote AND d.osd_serie = vSerie;
    END IF;
    IF vPartida.id_ordensalidadetalle IS NOT NULL AND vCantidad < vPartida.osd_cantidadescaneada THEN
        RETURN QUERY SELECT 20, 'No se puede desapartar, ya se escaneó.'::varchar;
        RETURN;
    END IF;
    IF vPartida.id_ordensalidadetalle IS NULL THEN
        IF vCantidad > 0 THEN
            INSERT INTO melvifen_ordensalidadetalle (id_incidencia, id_producto, osd_cantidad, osd_lote, osd_serie, id_personausuario)
            VALUES (vTicket, $4, vCantidad, vLote, vSerie, $3);
        END IF;
    ELSIF vCantidad = 0 THEN
        DELETE FROM melvifen_ordensalidadetalle d WHERE d.id_ordensalidadetalle = vPartida.id_ordensalidadetalle
            OR (vLote = '' AND vSerie = '' AND d.id_incidencia = vTicket AND d.id_producto = $4);
    ELSE
        UPDATE melvifen_ordensalidadetalle d SET osd_cantidad = vCantidad, id_personausuario = $3
        WHERE d.id_ordensalidadetalle = vPartida.id_ordensalidadetalle;
        DELETE FROM melvifen_ordensalidadetalle d WHERE vLote = '' AND vSerie = '' AND d.id_incidencia = vTicket
            AND d.id_producto = $4 AND d.id_ordensalidadetalle <> vPartida.id_ordensalidadetalle;
    END IF;
    RETURN QUERY SELECT 0, 'Datos guardados.'::varchar;
END $$;

-- Envío de la orden -----------------------------------------------------------------------------------------------

-- Valida que haya disponible para cada partida. Error 0: todo disponible. Si falta, un renglón por producto
-- sin disponible suficiente; MaletaVacia = ninguna partida tiene disponible (ErrorMaleta 0).
CREATE OR REPLACE FUNCTION public.sp_MELVIFEN_OrdenSalida_Mobil_ValidaDisponible(id_incidencia varchar DEFAULT NULL)
RETURNS TABLE ("Error" int, "ErrorDesc" varchar, "ID_Producto" int, "Prd_ClaveProducto" varchar, "Prd_Descripcion" varchar,
    "Osd_Cantidad" numeric, "Oed_CantidadDisponible" numeric, "MaletaVacia" boolean, "ErrorMaleta" int)
LANGUAGE plpgsql STABLE AS $$
#variable_conflict use_column
DECLARE
    vTicket varchar := trim(coalesce($1, ''));
    vVacia boolean;
BEGIN
    IF NOT EXISTS (SELECT 1 FROM melvifen_ordensalida o WHERE o.id_incidencia = vTicket) THEN
        RETURN QUERY SELECT 1, 'Primero guarde la orden de salida.'::varchar, NULL::int, NULL::varchar, NULL::varchar,
            NULL::numeric, NULL::numeric, NULL::boolean, NULL::int;
        RETURN;
    END IF;
    IF NOT EXISTS (SELECT 1 FROM melvifen_ordensalidadetalle d WHERE d.id_incidencia = vTicket AND d.osd_cantidad > 0) THEN
        RETURN QUERY SELECT 1, 'La orden no tiene partidas.'::varchar, NULL::int, NULL::varchar, NULL::varchar,
            NULL::numeric, NULL::numeric, NULL::boolean, NULL::int;
        RETURN;
    END IF;
    SELECT bool_and(public.fn_melvifen_disponible(d.id_producto) <= 0) INTO vVacia
    FROM melvifen_ordensalidadetalle d WHERE d.id_incidencia = vTicket AND d.osd_cantidad > 0;

    RETURN QUERY
    SELECT 1, ('No hay disponible suficiente de ' || p.prd_claveproducto || '.')::varchar, p.id_producto, p.prd_claveproducto,
        p.prd_descripcion, t.cantidad, t.disponible, vVacia, 0
    FROM (SELECT d.id_producto, sum(d.osd_cantidad) AS cantidad, public.fn_melvifen_disponible(d.id_producto) AS disponible
          FROM melvifen_ordensalidadetalle d WHERE d.id_incidencia = vTicket AND d.osd_cantidad > 0
          GROUP BY d.id_producto) t
    JOIN melvifen_producto p ON p.id_producto = t.id_producto
    WHERE t.disponible < t.cantidad
    ORDER BY p.prd_claveproducto;
    IF NOT FOUND THEN
        RETURN QUERY SELECT 0, 'Hay disponible para todas las partidas.'::varchar, NULL::int, NULL::varchar, NULL::varchar,
            NULL::numeric, NULL::numeric, NULL::boolean, NULL::int;
    END IF;
END $$;

-- Pasa la orden a operación: aparta lo disponible de cada partida (de un kit, sus componentes) y la deja
-- enviada (estatus 2).
CREATE OR REPLACE FUNCTION public.sp_MELVIFEN_GeneraOrdenSalidaMobil(id_incidencia varchar DEFAULT NULL, id_personausuario int DEFAULT NULL)
RETURNS TABLE ("Error" int, "ErrorDesc" varchar, "ID_ProcedimientoDistribucion" int)
LANGUAGE plpgsql AS $$
#variable_conflict use_column
DECLARE
    vTicket varchar := trim(coalesce($1, ''));
    vOrden record;
    vPartida record;
    vComponente record;
    vApartado numeric;
BEGIN
    SELECT * INTO vOrden FROM melvifen_ordensalida o WHERE o.id_incidencia = vTicket;
    IF vOrden.id_incidencia IS NULL THEN
        RETURN QUERY SELECT 1, ('No existe la orden ' || vTicket || '.')::varchar, NULL::int;
        RETURN;
    END IF;
    IF vOrden.id_estatus = 2 THEN
        RETURN QUERY SELECT 1, ('La orden ' || vTicket || ' ya fue enviada a operación.')::varchar, vOrden.id_procedimientodistribucion;
        RETURN;
    END IF;
    FOR vPartida IN SELECT * FROM melvifen_ordensalidadetalle d WHERE d.id_incidencia = vTicket AND d.osd_cantidad > 0 LOOP
        vApartado := least(vPartida.osd_cantidad, public.fn_melvifen_disponible(vPartida.id_producto));
        FOR vComponente IN
            SELECT vPartida.id_producto AS id_producto, 1::numeric AS cantidad
            WHERE NOT EXISTS (SELECT 1 FROM melvifen_productokitdetalle k WHERE k.id_productokit = vPartida.id_producto)
            UNION ALL
            SELECT k.id_producto, k.pkd_cantidad FROM melvifen_productokitdetalle k WHERE k.id_productokit = vPartida.id_producto
        LOOP
            PERFORM public.fn_melvifen_aparta(vComponente.id_producto, vApartado * vComponente.cantidad);
        END LOOP;
        UPDATE melvifen_ordensalidadetalle d SET osd_cantidadapartado = vApartado
        WHERE d.id_ordensalidadetalle = vPartida.id_ordensalidadetalle;
    END LOOP;
    UPDATE melvifen_ordensalida o SET id_estatus = 2, osa_fechaenvio = now() WHERE o.id_incidencia = vTicket;
    RETURN QUERY SELECT 0, ('Orden ' || vTicket || ' enviada a operación.')::varchar, vOrden.id_procedimientodistribucion;
END $$;

-- Descuenta una cantidad del disponible de un producto, partida de entrada por partida de entrada.
CREATE OR REPLACE FUNCTION public.fn_melvifen_aparta(pID_Producto int, pCantidad numeric)
RETURNS void LANGUAGE plpgsql AS $$
DECLARE
    vResta numeric := pCantidad;
    vEntrada record;
BEGIN
    FOR vEntrada IN SELECT * FROM melvifen_ordenentradadetalle e
                    WHERE e.id_producto = pID_Producto AND e.oed_cantidaddisponible > 0
                    ORDER BY e.id_ordenentradadetalle LOOP
        EXIT WHEN vResta <= 0;
        UPDATE melvifen_ordenentradadetalle e
        SET oed_cantidaddisponible = e.oed_cantidaddisponible - least(vResta, vEntrada.oed_cantidaddisponible)
        WHERE e.id_ordenentradadetalle = vEntrada.id_ordenentradadetalle;
        vResta := vResta - least(vResta, vEntrada.oed_cantidaddisponible);
    END LOOP;
END $$;

-- El mensaje Wst_44 (orden de salida) que se entrega a PRIRORIX; queda en melvifen_xml_saliente.
CREATE OR REPLACE FUNCTION public.sp_MELVIFEN_ObtieneMensajeAEnviar(id_incidencia varchar DEFAULT NULL, id_personausuario int DEFAULT NULL)
RETURNS TABLE ("ID_XML_Saliente" int, "Transaccion" varchar, "XML" text)
LANGUAGE plpgsql AS $$
#variable_conflict use_column
DECLARE
    vTicket varchar := trim(coalesce($1, ''));
    vXML text;
    vID int;
BEGIN
    SELECT xmlelement(name "MELVIFEN_Wst_44",
            xmlelement(name "MELVIFEN_Wst_44_Header",
                xmlforest(gen_random_uuid()::text AS "UUID", o.id_incidencia AS "ID_Incidencia", o.osa_referencia AS "Referencia",
                    o.osa_fecharegistro AS "FechaRegistro", o.osa_fechacompromisotermino AS "FechaCompromiso",
                    c.ene_razonsocial AS "ClienteDestino", d.end_calle AS "DireccionDestino", d.end_cp AS "CodigoPostal",
                    o.osa_contactoentrega AS "Contacto", pr.pro_nombre AS "Procedimiento")),
            (SELECT xmlagg(xmlelement(name "Wst_44_Detail",
                        xmlforest(p.prd_claveproducto AS "ClaveProducto", p.prd_descripcion AS "Descripcion",
                            od.osd_cantidad AS "Cantidad", od.osd_cantidadapartado AS "CantidadApartada",
                            od.osd_lote AS "Lote", od.osd_serie AS "Serie")) ORDER BY od.id_ordensalidadetalle)
             FROM melvifen_ordensalidadetalle od JOIN melvifen_producto p ON p.id_producto = od.id_producto
             WHERE od.id_incidencia = o.id_incidencia AND od.osd_cantidad > 0))::text
    INTO vXML
    FROM melvifen_ordensalida o
    LEFT JOIN melvifen_entidadnegocio c ON c.id_entidadnegocio = o.id_entidadnegocioclientedestino
    LEFT JOIN melvifen_entidadnegociodireccion d ON d.id_entidadnegociodireccion = o.id_entidadnegociodirecciondestino
    LEFT JOIN melvifen_procedimiento pr ON pr.id_procedimiento = o.id_procedimientodistribucion
    WHERE o.id_incidencia = vTicket;
    IF vXML IS NULL THEN
        RETURN;
    END IF;
    INSERT INTO melvifen_xml_saliente (id_incidencia, xms_transaccion, xms_xml, id_personausuario)
    VALUES (vTicket, 'Wst_44', vXML, $2) RETURNING id_xml_saliente INTO vID;
    RETURN QUERY SELECT vID, 'Wst_44'::varchar, vXML;
END $$;

-- La referencia y la respuesta (Wst_03) que dio PRIRORIX a la orden.
CREATE OR REPLACE FUNCTION public.sp_MELVIFEN_ActualizaReferencia_Wst44(id_incidencia varchar DEFAULT NULL, referencia varchar DEFAULT NULL,
    xml text DEFAULT NULL)
RETURNS TABLE ("Error" int, "ErrorDesc" varchar)
LANGUAGE plpgsql AS $$
#variable_conflict use_column
BEGIN
    UPDATE melvifen_ordensalida o SET osa_referenciawst44 = $2 WHERE o.id_incidencia = trim($1);
    UPDATE melvifen_xml_saliente x SET xms_respuesta = $3
    WHERE x.id_xml_saliente = (SELECT max(s.id_xml_saliente) FROM melvifen_xml_saliente s WHERE s.id_incidencia = trim($1));
    RETURN QUERY SELECT 0, ''::varchar;
END $$;

-- Correo a customer con la orden del portal (procedimientos 203/204): a la dirección del parámetro Correo_Customer.
CREATE OR REPLACE FUNCTION public.sp_MELVIFEN_CorreoSalida_Mobil(id_incidencia varchar DEFAULT NULL, entregafolios int DEFAULT NULL)
RETURNS TABLE ("Error" int, "ErrorDesc" varchar)
LANGUAGE plpgsql AS $$
#variable_conflict use_column
DECLARE
    vTicket varchar := trim(coalesce($1, ''));
    vPara varchar;
    vCuerpo text;
BEGIN
    SELECT g.pag_valor INTO vPara FROM melvifen_gestionparametro g WHERE g.pag_parametro = 'Correo_Customer';
    SELECT 'Orden de salida ' || o.id_incidencia || E'\r\n'
        || 'Referencia: ' || coalesce(o.osa_referencia, '') || E'\r\n'
        || 'Cliente destino: ' || coalesce(c.ene_razonsocial, '') || E'\r\n'
        || 'Entregar en: ' || coalesce(d.end_calle, '') || ' CP ' || coalesce(d.end_cp, '') || E'\r\n'
        || 'Contacto: ' || coalesce(o.osa_contactoentrega, '') || E'\r\n'
        || 'Procedimiento: ' || coalesce(pr.pro_nombre, '') || E'\r\n'
        || 'Registró: ' || coalesce(u.per_nombre || ' ' || u.per_paterno, '') || E'\r\n\r\nPartidas:\r\n'
        || coalesce((SELECT string_agg(p.prd_claveproducto || '  ' || p.prd_descripcion || '  ' || od.osd_cantidad, E'\r\n'
                                       ORDER BY od.id_ordensalidadetalle)
                     FROM melvifen_ordensalidadetalle od JOIN melvifen_producto p ON p.id_producto = od.id_producto
                     WHERE od.id_incidencia = o.id_incidencia AND od.osd_cantidad > 0), '')
    INTO vCuerpo
    FROM melvifen_ordensalida o
    LEFT JOIN melvifen_entidadnegocio c ON c.id_entidadnegocio = o.id_entidadnegocioclientedestino
    LEFT JOIN melvifen_entidadnegociodireccion d ON d.id_entidadnegociodireccion = o.id_entidadnegociodirecciondestino
    LEFT JOIN melvifen_procedimiento pr ON pr.id_procedimiento = o.id_procedimientodistribucion
    LEFT JOIN melvifen_persona u ON u.id_persona = o.id_personausuario
    WHERE o.id_incidencia = vTicket;
    IF vCuerpo IS NULL OR vPara IS NULL THEN
        RETURN QUERY SELECT 1, 'No se encontró la orden o el correo de customer.'::varchar;
        RETURN;
    END IF;
    PERFORM public.sp_send_dbmail(vPara, 'WMS: orden de salida ' || vTicket, vCuerpo);
    UPDATE melvifen_ordensalida o SET osa_correocustomer = now() WHERE o.id_incidencia = vTicket;
    RETURN QUERY SELECT 0, 'Correo enviado a customer.'::varchar;
END $$;

-- Datos de arranque -----------------------------------------------------------------------------------------------

INSERT INTO fh_lorrenia.melvifen_gestionparametro VALUES
    ('ID_Editar_OS_Entidad_Origen', '1'),
    ('Correo_Customer', 'customer@lorrenia.test')
ON CONFLICT DO NOTHING;

INSERT INTO fh_lorrenia.melvifen_cedis VALUES (7001, 'CEDIS Centro', 1), (7002, 'CEDIS Sur', 0) ON CONFLICT DO NOTHING;
INSERT INTO fh_lorrenia.melvifen_prioridad VALUES (1, 'Urgente (SLA)'), (2, 'Normal'), (3, 'Programada') ON CONFLICT DO NOTHING;
INSERT INTO fh_lorrenia.melvifen_transportista VALUES (1, 'Flota propia'), (7002, 'Paquetería Express del Centro') ON CONFLICT DO NOTHING;
INSERT INTO fh_lorrenia.melvifen_procedimiento VALUES
    (12, 'Salida de producto en venta', 'S'), (7011, 'Salida por devolución a proveedor', 'S'),
    (16, 'Distribución local', 'D'), (134, 'Entrega PRIRORIX', 'D'),
    (203, 'Portal customer: entrega', 'D'), (204, 'Portal customer: recolección', 'D')
ON CONFLICT DO NOTHING;
INSERT INTO fh_lorrenia.melvifen_estatus (id_estatus, est_nombre, est_tipo) VALUES
    (1, 'Registrada', 2), (2, 'Enviada a operación', 2), (3, 'Cancelada', 2)
ON CONFLICT DO NOTHING;

INSERT INTO fh_lorrenia.melvifen_entidadnegocio (id_entidadnegocio, ene_razonsocial, id_entidadnegociotipo) VALUES
    (7001, 'FENRADEX LOGISTICA', 1), (7002, 'Comercial del Bajío SA de CV', 2),
    (7003, 'Tiendas Aurora SA de CV', 2), (7004, 'Distribuidora Pacífico', 3)
ON CONFLICT DO NOTHING;
-- La dirección 1 es la del almacén de origen: el combo de direcciones la elige por omisión.
INSERT INTO fh_lorrenia.melvifen_entidadnegociodireccion (id_entidadnegociodireccion, id_entidadnegocio, end_calle, end_cp,
    end_contacto, id_pais, end_pais, end_horasservicio, end_minutosservicio, end_horasserviciosur, end_minutosserviciosur) VALUES
    (1, 7001, 'Av. Central 100, Tultitlán', '54900', 'Almacén FENRADEX', 'MEX', 'MEX', 0, 0, 0, 0),
    (7021, 7002, 'Blvd. López Mateos 2300, León', '37270', 'Marta Ibarra', 'MEX', 'MEX', 6, 30, 9, 0),
    (7022, 7002, 'Calle Hidalgo 15, Silao', '36100', 'Luis Campos', 'MEX', 'MEX', 8, 0, 10, 15),
    (7031, 7003, 'Av. Reforma 505, Cuauhtémoc, CDMX', '06500', 'Patricia Solís', 'MEX', 'MEX', 4, 0, 5, 45),
    (7041, 7004, 'Calle Puerto 8, Manzanillo', '28200', 'Jorge Rivas', 'MEX', 'MEX', 20, 0, 22, 0)
ON CONFLICT DO NOTHING;
DO $$ BEGIN PERFORM setval(pg_get_serial_sequence('fh_lorrenia.melvifen_entidadnegociodireccion', 'id_entidadnegociodireccion'),
    greatest(7100, (SELECT max(id_entidadnegociodireccion) FROM fh_lorrenia.melvifen_entidadnegociodireccion))); END $$;

INSERT INTO fh_lorrenia.melvifen_producto (id_producto, prd_claveproducto, prd_descripcion) VALUES
    (7101, 'LOR-CAM-001', 'Camisa oxford azul'),
    (7102, 'LOR-PAN-002', 'Pantalón de mezclilla'),
    (7103, 'LOR-ZAP-003', 'Zapato de piel café'),
    (7104, 'LOR-KIT-001', 'Kit maleta de viaje'),
    (7105, 'LOR-CIN-004', 'Cinturón de piel negro')
ON CONFLICT DO NOTHING;
INSERT INTO fh_lorrenia.melvifen_productokitdetalle VALUES (7104, 7101, 2), (7104, 7102, 1) ON CONFLICT DO NOTHING;
INSERT INTO fh_lorrenia.melvifen_ordenentradadetalle (id_ordenentradadetalle, id_producto, oed_cantidadrecibida, oed_cantidaddisponible) VALUES
    (7001, 7101, 60, 50), (7002, 7102, 30, 30), (7003, 7103, 10, 0), (7004, 7105, 20, 20)
ON CONFLICT DO NOTHING;

INSERT INTO fh_lorrenia.melvifen_personaproductofavorito (id_persona, id_producto, id_estatus, id_personausuario) VALUES
    (103, 7105, 1, 103), (104, 7105, 1, 104), (7001, 7105, 1, 7001)
ON CONFLICT DO NOTHING;

INSERT INTO fh_lorrenia.melvifen_ordensalida (id_incidencia, id_personaentidad, id_personausuario, osa_referencia,
    id_entidadnegocioclienteorigen, id_entidadnegociodireccionorigen, id_entidadnegocioclientedestino,
    id_entidadnegociodirecciondestino, id_procedimientoalmacen, id_procedimientodistribucion, id_transportista, id_estatus,
    id_cedis, id_prioridad, osa_observaciones, osa_contactoentrega, osa_fecharegistro, osa_fechaembarque,
    osa_fechacompromisoinicio, osa_fechacompromisotermino) VALUES
    ('2899-7001', 2899, 103, 'PED-55120', 7001, 1, 7002, 7021, 12, 16, 1, 1, 7001, 1, 'Entregar en andén 3', 'Marta Ibarra',
     now() - interval '2 days', now() - interval '2 days', now() - interval '2 days' + interval '6 hours 30 minutes',
     now() - interval '2 days' + interval '6 hours 30 minutes'),
    ('2899-7002', 2899, 104, 'PED-55121', 7001, 1, 7003, 7031, 12, 134, 7002, 2, 7001, 2, '', 'Patricia Solís',
     now() - interval '1 day', now() - interval '1 day', now(), now()),
    ('2899-7003', 2899, 7001, 'CUS-0903', 7001, 1, 7002, 7022, 12, 203, 1, 1, 7002, 2, 'Pedido del portal', 'Luis Campos',
     now() - interval '3 hours', now(), now() + interval '1 day', now() + interval '1 day')
ON CONFLICT DO NOTHING;
INSERT INTO fh_lorrenia.melvifen_ordensalidadetalle (id_ordensalidadetalle, id_incidencia, id_producto, osd_cantidad,
    osd_cantidadapartado, id_personausuario) VALUES
    (7001, '2899-7001', 7101, 5, 0, 103), (7002, '2899-7001', 7104, 1, 0, 103),
    (7003, '2899-7002', 7102, 3, 3, 104),
    (7004, '2899-7003', 7105, 2, 0, 7001)
ON CONFLICT DO NOTHING;
DO $$ BEGIN PERFORM setval(pg_get_serial_sequence('fh_lorrenia.melvifen_ordensalidadetalle', 'id_ordensalidadetalle'),
    greatest(7100, (SELECT max(id_ordensalidadetalle) FROM fh_lorrenia.melvifen_ordensalidadetalle))); END $$;

INSERT INTO fh_lorrenia.melvifen_roll VALUES (55, 'Customer') ON CONFLICT DO NOTHING;
