-- Recepción de avisos de embarque (servicio FH_wsDMS Wst_01, clsMELVIFEN_Wst_01): la sesión por UUID, la cabecera
-- y las partidas recibidas, y la orden de entrada (ticket) que se genera con ellas. Tablas de cada cuenta.
CREATE TABLE IF NOT EXISTS fh_lorrenia.melvifen_almacen (id_almacen int PRIMARY KEY);
ALTER TABLE fh_lorrenia.melvifen_almacen ADD COLUMN IF NOT EXISTS alm_descripcion varchar(100);

CREATE TABLE IF NOT EXISTS fh_lorrenia.melvifen_producto (id_producto int PRIMARY KEY);
ALTER TABLE fh_lorrenia.melvifen_producto ADD COLUMN IF NOT EXISTS prd_claveproducto varchar(50);
ALTER TABLE fh_lorrenia.melvifen_producto ADD COLUMN IF NOT EXISTS prd_claveproducto2 varchar(50);
ALTER TABLE fh_lorrenia.melvifen_producto ADD COLUMN IF NOT EXISTS prd_descripcion varchar(200);
ALTER TABLE fh_lorrenia.melvifen_producto ADD COLUMN IF NOT EXISTS id_personaentidad int;

-- Sesiones de las interfaces: el UUID que el cliente envía en cada transacción.
CREATE TABLE IF NOT EXISTS fh_lorrenia.melvifen_sesion (ses_uuid varchar(36) PRIMARY KEY);
ALTER TABLE fh_lorrenia.melvifen_sesion ADD COLUMN IF NOT EXISTS id_persona int;
ALTER TABLE fh_lorrenia.melvifen_sesion ADD COLUMN IF NOT EXISTS ses_fechainicio timestamp DEFAULT now();
ALTER TABLE fh_lorrenia.melvifen_sesion ADD COLUMN IF NOT EXISTS ses_fechafin timestamp;

-- Lo recibido por la Wst_01.
CREATE SEQUENCE IF NOT EXISTS fh_lorrenia.melvifen_wst_01_header_seq START 10100;
CREATE TABLE IF NOT EXISTS fh_lorrenia.melvifen_wst_01_header (
    id_melvifen_wst_01_header int PRIMARY KEY DEFAULT nextval('fh_lorrenia.melvifen_wst_01_header_seq'),
    id_xml_entrante int,
    id_personausuario int,
    uuid varchar(36),
    oen_referencia varchar(100),
    oen_factura varchar(100),
    id_personaentidad int,
    id_procedimiento int,
    id_almacen int,
    oen_pedimento varchar(50),
    oen_guiamaster varchar(50),
    oen_observaciones varchar(500),
    id_incidencia varchar(20),
    wh_fecharegistro timestamp DEFAULT now()
);

CREATE SEQUENCE IF NOT EXISTS fh_lorrenia.melvifen_wst_01_detail_seq START 10100;
CREATE TABLE IF NOT EXISTS fh_lorrenia.melvifen_wst_01_detail (
    id_melvifen_wst_01_detail int PRIMARY KEY DEFAULT nextval('fh_lorrenia.melvifen_wst_01_detail_seq'),
    id_melvifen_wst_01_header int,
    prd_claveproducto varchar(50),
    prd_claveproducto2 varchar(50),
    oed_lote varchar(50),
    oed_cantidadasn numeric(18, 4),
    oed_fechacaducidad date,
    identificadorentrega varchar(50),
    ordendistribucion varchar(50),
    ordendistribucionlinea varchar(50),
    idpaquete varchar(50),
    oed_pedimento varchar(50),
    oed_identificadordevolucionlinea varchar(50),
    oed_codigodevolucion varchar(50),
    oed_identificadorpedidolinea varchar(50)
);

-- La orden de entrada del ticket (fh_gestion.fh_incidencia) con sus partidas.
CREATE TABLE IF NOT EXISTS fh_lorrenia.melvifen_ordenentrada (id_incidencia varchar(20) PRIMARY KEY);
ALTER TABLE fh_lorrenia.melvifen_ordenentrada ADD COLUMN IF NOT EXISTS oen_referencia varchar(100);
ALTER TABLE fh_lorrenia.melvifen_ordenentrada ADD COLUMN IF NOT EXISTS oen_factura varchar(100);
ALTER TABLE fh_lorrenia.melvifen_ordenentrada ADD COLUMN IF NOT EXISTS oen_pedimento varchar(50);
ALTER TABLE fh_lorrenia.melvifen_ordenentrada ADD COLUMN IF NOT EXISTS oen_guiamaster varchar(50);
ALTER TABLE fh_lorrenia.melvifen_ordenentrada ADD COLUMN IF NOT EXISTS oen_observaciones varchar(500);
ALTER TABLE fh_lorrenia.melvifen_ordenentrada ADD COLUMN IF NOT EXISTS id_personaentidad int;
ALTER TABLE fh_lorrenia.melvifen_ordenentrada ADD COLUMN IF NOT EXISTS id_procedimiento int;
ALTER TABLE fh_lorrenia.melvifen_ordenentrada ADD COLUMN IF NOT EXISTS id_almacen int;
ALTER TABLE fh_lorrenia.melvifen_ordenentrada ADD COLUMN IF NOT EXISTS id_personausuario int;
ALTER TABLE fh_lorrenia.melvifen_ordenentrada ADD COLUMN IF NOT EXISTS oen_fecharegistro timestamp DEFAULT now();

CREATE SEQUENCE IF NOT EXISTS fh_lorrenia.melvifen_ordenentradadetalle_seq START 10100;
CREATE TABLE IF NOT EXISTS fh_lorrenia.melvifen_ordenentradadetalle (
    id_ordenentradadetalle int PRIMARY KEY DEFAULT nextval('fh_lorrenia.melvifen_ordenentradadetalle_seq'));
ALTER TABLE fh_lorrenia.melvifen_ordenentradadetalle ADD COLUMN IF NOT EXISTS id_incidencia varchar(20);
ALTER TABLE fh_lorrenia.melvifen_ordenentradadetalle ADD COLUMN IF NOT EXISTS id_producto int;
ALTER TABLE fh_lorrenia.melvifen_ordenentradadetalle ADD COLUMN IF NOT EXISTS id_almacen int;
ALTER TABLE fh_lorrenia.melvifen_ordenentradadetalle ADD COLUMN IF NOT EXISTS oed_cantidadasn numeric(18, 4);
ALTER TABLE fh_lorrenia.melvifen_ordenentradadetalle ADD COLUMN IF NOT EXISTS oed_cantidadrecibida numeric(18, 4) DEFAULT 0;
ALTER TABLE fh_lorrenia.melvifen_ordenentradadetalle ADD COLUMN IF NOT EXISTS oed_lote varchar(50);
ALTER TABLE fh_lorrenia.melvifen_ordenentradadetalle ADD COLUMN IF NOT EXISTS oed_fechacaducidad date;
ALTER TABLE fh_lorrenia.melvifen_ordenentradadetalle ADD COLUMN IF NOT EXISTS oed_pedimento varchar(50);

-- Los tickets de las órdenes de entrada que genera la Wst_01.

-- La sesión activa del UUID y su usuario.
CREATE OR REPLACE FUNCTION public.sp_MELVIFEN_ValidaSesion(UUID varchar)
RETURNS TABLE (Error int, ErrorDesc varchar, ID_PersonaUsuario int)
LANGUAGE sql STABLE AS $$
    SELECT 0, ''::varchar, s.id_persona
    FROM melvifen_sesion s
    WHERE s.ses_uuid = trim(sp_MELVIFEN_ValidaSesion.UUID) AND (s.ses_fechafin IS NULL OR s.ses_fechafin > now())
    UNION ALL
    SELECT 1, ('El UUID ' || coalesce(sp_MELVIFEN_ValidaSesion.UUID, '') || ' no corresponde a una sesión activa.')::varchar, NULL::int
    WHERE NOT EXISTS (SELECT 1 FROM melvifen_sesion s
        WHERE s.ses_uuid = trim(sp_MELVIFEN_ValidaSesion.UUID) AND (s.ses_fechafin IS NULL OR s.ses_fechafin > now()));
$$;

-- La cabecera recibida: el cliente (ID_PersonaEntidad) y el almacén deben existir.
CREATE OR REPLACE FUNCTION public.sp_MELVIFEN_Wst_01_InsertaCab(ID_XML_Entrante int, ID_PersonaUsuario int, UUID varchar,
    Oen_Referencia varchar, Oen_Factura varchar, ID_PersonaEntidad int, ID_Procedimiento int, ID_Almacen int,
    Oen_Pedimento varchar DEFAULT '', Oen_GuiaMaster varchar DEFAULT '', Oen_Observaciones varchar DEFAULT '')
RETURNS TABLE (Error int, ErrorDesc varchar, ID_MELVIFEN_Wst_01_Header int)
LANGUAGE plpgsql AS $$
DECLARE
    nuevo int;
BEGIN
    IF NOT EXISTS (SELECT 1 FROM melvifen_personaentidad pe WHERE pe.id_personaentidad = sp_MELVIFEN_Wst_01_InsertaCab.ID_PersonaEntidad) THEN
        RETURN QUERY SELECT 1, ('El cliente ' || sp_MELVIFEN_Wst_01_InsertaCab.ID_PersonaEntidad || ' no existe.')::varchar, 0;
        RETURN;
    END IF;
    IF NOT EXISTS (SELECT 1 FROM melvifen_almacen a WHERE a.id_almacen = sp_MELVIFEN_Wst_01_InsertaCab.ID_Almacen) THEN
        RETURN QUERY SELECT 1, ('El almacén ' || sp_MELVIFEN_Wst_01_InsertaCab.ID_Almacen || ' no existe.')::varchar, 0;
        RETURN;
    END IF;
    INSERT INTO melvifen_wst_01_header (id_xml_entrante, id_personausuario, uuid, oen_referencia, oen_factura,
        id_personaentidad, id_procedimiento, id_almacen, oen_pedimento, oen_guiamaster, oen_observaciones)
    VALUES (sp_MELVIFEN_Wst_01_InsertaCab.ID_XML_Entrante, sp_MELVIFEN_Wst_01_InsertaCab.ID_PersonaUsuario,
        sp_MELVIFEN_Wst_01_InsertaCab.UUID, sp_MELVIFEN_Wst_01_InsertaCab.Oen_Referencia, sp_MELVIFEN_Wst_01_InsertaCab.Oen_Factura,
        sp_MELVIFEN_Wst_01_InsertaCab.ID_PersonaEntidad, sp_MELVIFEN_Wst_01_InsertaCab.ID_Procedimiento,
        sp_MELVIFEN_Wst_01_InsertaCab.ID_Almacen, sp_MELVIFEN_Wst_01_InsertaCab.Oen_Pedimento,
        sp_MELVIFEN_Wst_01_InsertaCab.Oen_GuiaMaster, sp_MELVIFEN_Wst_01_InsertaCab.Oen_Observaciones)
    RETURNING melvifen_wst_01_header.id_melvifen_wst_01_header INTO nuevo;
    RETURN QUERY SELECT 0, ('Cabecera ' || nuevo || ' recibida.')::varchar, nuevo;
END $$;

-- Una partida de la cabecera: el producto debe existir y la cantidad ser mayor que cero.
CREATE OR REPLACE FUNCTION public.sp_MELVIFEN_Wst_01_InsertaDet(ID_XML_Entrante int, Prd_ClaveProducto varchar,
    Prd_ClaveProducto2 varchar DEFAULT '', Oed_Lote varchar DEFAULT '', Oed_CantidadAsn numeric DEFAULT 0,
    Oed_FechaCaducidad varchar DEFAULT '', IdentificadorEntrega varchar DEFAULT '', OrdenDistribucion varchar DEFAULT '',
    OrdenDistribucionLinea varchar DEFAULT '', IdPaquete varchar DEFAULT '', Oed_Pedimento varchar DEFAULT '',
    Oed_IdentificadorDevolucionLinea varchar DEFAULT '', Oed_CodigoDevolucion varchar DEFAULT '',
    Oed_IdentificadorPedidoLinea varchar DEFAULT '')
RETURNS TABLE (Error int, ErrorDesc varchar)
LANGUAGE plpgsql AS $$
DECLARE
    caducidad date;
BEGIN
    IF NOT EXISTS (SELECT 1 FROM melvifen_wst_01_header h WHERE h.id_melvifen_wst_01_header = sp_MELVIFEN_Wst_01_InsertaDet.ID_XML_Entrante) THEN
        RETURN QUERY SELECT 1, ('No existe la cabecera ' || sp_MELVIFEN_Wst_01_InsertaDet.ID_XML_Entrante || '.')::varchar;
        RETURN;
    END IF;
    IF NOT EXISTS (SELECT 1 FROM melvifen_producto p WHERE trim(p.prd_claveproducto) = trim(sp_MELVIFEN_Wst_01_InsertaDet.Prd_ClaveProducto)) THEN
        RETURN QUERY SELECT 1, ('El producto ' || coalesce(sp_MELVIFEN_Wst_01_InsertaDet.Prd_ClaveProducto, '') || ' no existe.')::varchar;
        RETURN;
    END IF;
    IF coalesce(sp_MELVIFEN_Wst_01_InsertaDet.Oed_CantidadAsn, 0) <= 0 THEN
        RETURN QUERY SELECT 1, ('La cantidad del producto ' || sp_MELVIFEN_Wst_01_InsertaDet.Prd_ClaveProducto || ' debe ser mayor que cero.')::varchar;
        RETURN;
    END IF;
    BEGIN
        caducidad := NULLIF(trim(sp_MELVIFEN_Wst_01_InsertaDet.Oed_FechaCaducidad), '')::date;
    EXCEPTION WHEN others THEN
        RETURN QUERY SELECT 1, ('La fecha de caducidad ' || sp_MELVIFEN_Wst_01_InsertaDet.Oed_FechaCaducidad || ' no es válida.')::varchar;
        RETURN;
    END;
    INSERT INTO melvifen_wst_01_detail (id_melvifen_wst_01_header, prd_claveproducto, prd_claveproducto2, oed_lote,
        oed_cantidadasn, oed_fechacaducidad, identificadorentrega, ordendistribucion, ordendistribucionlinea, idpaquete,
        oed_pedimento, oed_identificadordevolucionlinea, oed_codigodevolucion, oed_identificadorpedidolinea)
    VALUES (sp_MELVIFEN_Wst_01_InsertaDet.ID_XML_Entrante, trim(sp_MELVIFEN_Wst_01_InsertaDet.Prd_ClaveProducto),
        sp_MELVIFEN_Wst_01_InsertaDet.Prd_ClaveProducto2, sp_MELVIFEN_Wst_01_InsertaDet.Oed_Lote,
        sp_MELVIFEN_Wst_01_InsertaDet.Oed_CantidadAsn, caducidad, sp_MELVIFEN_Wst_01_InsertaDet.IdentificadorEntrega,
        sp_MELVIFEN_Wst_01_InsertaDet.OrdenDistribucion, sp_MELVIFEN_Wst_01_InsertaDet.OrdenDistribucionLinea,
        sp_MELVIFEN_Wst_01_InsertaDet.IdPaquete, sp_MELVIFEN_Wst_01_InsertaDet.Oed_Pedimento,
        sp_MELVIFEN_Wst_01_InsertaDet.Oed_IdentificadorDevolucionLinea, sp_MELVIFEN_Wst_01_InsertaDet.Oed_CodigoDevolucion,
        sp_MELVIFEN_Wst_01_InsertaDet.Oed_IdentificadorPedidoLinea);
    RETURN QUERY SELECT 0, ('Partida del producto ' || trim(sp_MELVIFEN_Wst_01_InsertaDet.Prd_ClaveProducto) || ' recibida.')::varchar;
END $$;

-- Genera el ticket y la orden de entrada de la cabecera recibida con sus partidas.
CREATE OR REPLACE FUNCTION public.sp_MELVIFEN_Wst01_Genera_OrdenEntrada(ID_XML_Entrante int, ID_PersonaUsuario int DEFAULT 0)
RETURNS TABLE (Error int, ErrorDesc varchar, ID_Incidencia varchar)
LANGUAGE plpgsql AS $$
DECLARE
    cab melvifen_wst_01_header%ROWTYPE;
    ticket varchar(20);
    partidas int;
BEGIN
    SELECT * INTO cab FROM melvifen_wst_01_header h WHERE h.id_melvifen_wst_01_header = sp_MELVIFEN_Wst01_Genera_OrdenEntrada.ID_XML_Entrante;
    IF NOT FOUND THEN
        RETURN QUERY SELECT 1, ('No existe la cabecera ' || sp_MELVIFEN_Wst01_Genera_OrdenEntrada.ID_XML_Entrante || '.')::varchar, ''::varchar;
        RETURN;
    END IF;
    IF cab.id_incidencia IS NOT NULL THEN
        RETURN QUERY SELECT 0, ('La orden de entrada ya fue generada con el ticket ' || cab.id_incidencia || '.')::varchar, cab.id_incidencia;
        RETURN;
    END IF;
    SELECT count(*) INTO partidas FROM melvifen_wst_01_detail d WHERE d.id_melvifen_wst_01_header = cab.id_melvifen_wst_01_header;
    IF partidas = 0 THEN
        RETURN QUERY SELECT 1, 'No se recibieron partidas para la orden de entrada.'::varchar, ''::varchar;
        RETURN;
    END IF;

    ticket := cab.id_personaentidad || '-' || nextval('fh_gestion.fh_incidencia_ticket');
    INSERT INTO fh_gestion.fh_incidencia (id_incidencia, id_entidad, id_almacen, inc_identificador)
    VALUES (ticket, cab.id_personaentidad, cab.id_almacen, cab.oen_referencia);
    INSERT INTO melvifen_ordenentrada (id_incidencia, oen_referencia, oen_factura, oen_pedimento, oen_guiamaster,
        oen_observaciones, id_personaentidad, id_procedimiento, id_almacen, id_personausuario)
    VALUES (ticket, cab.oen_referencia, cab.oen_factura, cab.oen_pedimento, cab.oen_guiamaster, cab.oen_observaciones,
        cab.id_personaentidad, cab.id_procedimiento, cab.id_almacen, sp_MELVIFEN_Wst01_Genera_OrdenEntrada.ID_PersonaUsuario);
    INSERT INTO melvifen_ordenentradadetalle (id_incidencia, id_producto, id_almacen, oed_cantidadasn, oed_lote,
        oed_fechacaducidad, oed_pedimento)
    SELECT ticket, (SELECT min(p.id_producto) FROM melvifen_producto p WHERE trim(p.prd_claveproducto) = d.prd_claveproducto),
        cab.id_almacen, d.oed_cantidadasn, d.oed_lote, d.oed_fechacaducidad, d.oed_pedimento
    FROM melvifen_wst_01_detail d
    WHERE d.id_melvifen_wst_01_header = cab.id_melvifen_wst_01_header
    ORDER BY d.id_melvifen_wst_01_detail;
    UPDATE melvifen_wst_01_header h SET id_incidencia = ticket WHERE h.id_melvifen_wst_01_header = cab.id_melvifen_wst_01_header;

    RETURN QUERY SELECT 0, ('Se generó la orden de entrada con el ticket ' || ticket || ' y ' || partidas || ' partidas.')::varchar, ticket;
END $$;

-- Datos de arranque: una sesión (UUID) de la interfaz del cliente, del usuario supervisor, un almacén y dos productos.
INSERT INTO fh_lorrenia.melvifen_sesion (ses_uuid, id_persona, ses_fechainicio)
VALUES ('7c1e5a9b-3f2d-4e8a-9b10-000000010001', 104, now()) ON CONFLICT DO NOTHING;
INSERT INTO fh_lorrenia.melvifen_almacen (id_almacen, alm_descripcion)
VALUES (10001, 'Almacén de recibo Lorrenia') ON CONFLICT DO NOTHING;
INSERT INTO fh_lorrenia.melvifen_producto (id_producto, prd_claveproducto, prd_claveproducto2, prd_descripcion, id_personaentidad)
VALUES (10001, 'LOR-BLU-010', '7501000100010', 'Blusa de algodón manga larga', 2899),
       (10002, 'LOR-CHA-011', '7501000100027', 'Chamarra impermeable', 2899) ON CONFLICT DO NOTHING;
