-- Etiquetas del servicio PriveLio (TalraNo_Etiquetado, clsMELVIFEN_Etiqueta): bultos, productos, pedimentos,
-- packing list y EAN de los tickets de entrada de las cuentas que usa el servicio.
CREATE SCHEMA IF NOT EXISTS fh_talrano;
CREATE SCHEMA IF NOT EXISTS fh_aduana_aepto;
CREATE SCHEMA IF NOT EXISTS fh_meldevex;

DO $$
DECLARE
    esquema text;
BEGIN
    FOREACH esquema IN ARRAY ARRAY['fh_talrano', 'fh_aduana_aepto', 'fh_meldevex'] LOOP
        EXECUTE format('CREATE TABLE IF NOT EXISTS %I.melvifen_producto (id_producto int PRIMARY KEY)', esquema);
        EXECUTE format('ALTER TABLE %I.melvifen_producto
            ADD COLUMN IF NOT EXISTS prd_claveproducto varchar(50),
            ADD COLUMN IF NOT EXISTS prd_descripcion varchar(200),
            ADD COLUMN IF NOT EXISTS prd_ean varchar(20)', esquema);

        EXECUTE format('CREATE TABLE IF NOT EXISTS %I.melvifen_ordenentrada (id_incidencia varchar(20) PRIMARY KEY)', esquema);
        EXECUTE format('ALTER TABLE %I.melvifen_ordenentrada
            ADD COLUMN IF NOT EXISTS oen_factura varchar(100)', esquema);

        EXECUTE format('CREATE TABLE IF NOT EXISTS %I.melvifen_ordenentradadetalle (id_ordenentradadetalle serial PRIMARY KEY)', esquema);
        EXECUTE format('ALTER TABLE %I.melvifen_ordenentradadetalle
            ADD COLUMN IF NOT EXISTS id_incidencia varchar(20),
            ADD COLUMN IF NOT EXISTS id_producto int,
            ADD COLUMN IF NOT EXISTS oed_carton varchar(50),
            ADD COLUMN IF NOT EXISTS oed_cantidadrecibida numeric(18, 4) DEFAULT 0,
            ADD COLUMN IF NOT EXISTS oed_po varchar(50),
            ADD COLUMN IF NOT EXISTS oed_pedimento varchar(50),
            ADD COLUMN IF NOT EXISTS oed_pedimentofecha timestamp,
            ADD COLUMN IF NOT EXISTS oed_pedimentoaduana varchar(10)', esquema);

        EXECUTE format('CREATE TABLE IF NOT EXISTS %I.melvifen_gestionparametro (pag_parametro varchar(100) PRIMARY KEY)', esquema);
        EXECUTE format('ALTER TABLE %I.melvifen_gestionparametro
            ADD COLUMN IF NOT EXISTS pag_valor varchar(500)', esquema);
    END LOOP;
END $$;

-- El bulto: su ticket, factura, PO, productos y piezas.
CREATE OR REPLACE FUNCTION public.sp_MELVIFEN_EtiquetaBulto(bulto varchar)
RETURNS TABLE (Oed_Carton varchar, ID_Incidencia varchar, Oen_Factura varchar, Oed_PO varchar, Productos int, Piezas int)
LANGUAGE sql STABLE AS $$
    SELECT d.oed_carton, d.id_incidencia, o.oen_factura, max(d.oed_po),
        count(DISTINCT d.id_producto)::int, coalesce(sum(d.oed_cantidadrecibida), 0)::int
    FROM melvifen_ordenentradadetalle d
    JOIN melvifen_ordenentrada o ON o.id_incidencia = d.id_incidencia
    WHERE upper(d.oed_carton) = upper(trim(sp_MELVIFEN_EtiquetaBulto.bulto))
    GROUP BY d.oed_carton, d.id_incidencia, o.oen_factura;
$$;

-- El producto en el bulto indicado (o en cualquiera, sin bulto).
CREATE OR REPLACE FUNCTION public.sp_MELVIFEN_EtiquetaProducto(claveproducto varchar, bulto varchar DEFAULT '')
RETURNS TABLE (Prd_ClaveProducto varchar, Prd_Descripcion varchar, Prd_EAN varchar, Oed_Carton varchar)
LANGUAGE sql STABLE AS $$
    SELECT p.prd_claveproducto, p.prd_descripcion, p.prd_ean, d.oed_carton
    FROM melvifen_producto p
    JOIN melvifen_ordenentradadetalle d ON d.id_producto = p.id_producto
    WHERE upper(p.prd_claveproducto) = upper(trim(sp_MELVIFEN_EtiquetaProducto.claveproducto))
      AND (trim(sp_MELVIFEN_EtiquetaProducto.bulto) = '' OR upper(d.oed_carton) = upper(trim(sp_MELVIFEN_EtiquetaProducto.bulto)))
    ORDER BY d.id_ordenentradadetalle;
$$;

-- El pedimento del bulto, de la factura o del producto de la factura.
CREATE OR REPLACE FUNCTION public.sp_MELVIFEN_EtiquetaPedimento(bulto varchar DEFAULT '', factura varchar DEFAULT '',
    claveproducto varchar DEFAULT '')
RETURNS TABLE (Oed_Pedimento varchar, Oed_PedimentoFecha timestamp, Oed_PedimentoAduana varchar, ID_Incidencia varchar,
    Oen_Factura varchar, Oed_Carton varchar, Prd_ClaveProducto varchar)
LANGUAGE sql STABLE AS $$
    SELECT d.oed_pedimento, d.oed_pedimentofecha, d.oed_pedimentoaduana, d.id_incidencia, o.oen_factura,
        d.oed_carton, p.prd_claveproducto
    FROM melvifen_ordenentradadetalle d
    JOIN melvifen_ordenentrada o ON o.id_incidencia = d.id_incidencia
    JOIN melvifen_producto p ON p.id_producto = d.id_producto
    WHERE coalesce(d.oed_pedimento, '') <> ''
      AND trim(sp_MELVIFEN_EtiquetaPedimento.bulto || sp_MELVIFEN_EtiquetaPedimento.factura || sp_MELVIFEN_EtiquetaPedimento.claveproducto) <> ''
      AND (trim(sp_MELVIFEN_EtiquetaPedimento.bulto) = '' OR upper(d.oed_carton) = upper(trim(sp_MELVIFEN_EtiquetaPedimento.bulto)))
      AND (trim(sp_MELVIFEN_EtiquetaPedimento.factura) = '' OR upper(o.oen_factura) = upper(trim(sp_MELVIFEN_EtiquetaPedimento.factura)))
      AND (trim(sp_MELVIFEN_EtiquetaPedimento.claveproducto) = ''
           OR upper(p.prd_claveproducto) = upper(trim(sp_MELVIFEN_EtiquetaPedimento.claveproducto)))
    ORDER BY d.id_ordenentradadetalle;
$$;

-- Las partidas del ticket en el bulto, con la impresora de packing list de la cuenta.
CREATE OR REPLACE FUNCTION public.sp_MELVIFEN_PackingListPH(id_incidencia varchar, bulto varchar DEFAULT '')
RETURNS TABLE (Prd_ClaveProducto varchar, Prd_Descripcion varchar, Cantidad int, Oen_Factura varchar, Impresora varchar)
LANGUAGE sql STABLE AS $$
    SELECT p.prd_claveproducto, p.prd_descripcion, coalesce(sum(d.oed_cantidadrecibida), 0)::int, o.oen_factura,
        (SELECT g.pag_valor FROM melvifen_gestionparametro g WHERE g.pag_parametro = 'ImpresoraPackingListPH')
    FROM melvifen_ordenentradadetalle d
    JOIN melvifen_ordenentrada o ON o.id_incidencia = d.id_incidencia
    JOIN melvifen_producto p ON p.id_producto = d.id_producto
    WHERE d.id_incidencia = trim(sp_MELVIFEN_PackingListPH.id_incidencia)
      AND (trim(sp_MELVIFEN_PackingListPH.bulto) = '' OR upper(d.oed_carton) = upper(trim(sp_MELVIFEN_PackingListPH.bulto)))
    GROUP BY p.prd_claveproducto, p.prd_descripcion, o.oen_factura
    ORDER BY p.prd_claveproducto;
$$;

-- Los productos del ticket que tienen EAN, con sus piezas recibidas (una etiqueta por pieza).
CREATE OR REPLACE FUNCTION public.sp_MELVIFEN_EtiquetaEan(id_incidencia varchar)
RETURNS TABLE (Prd_ClaveProducto varchar, Prd_Descripcion varchar, Prd_EAN varchar, Cantidad int)
LANGUAGE sql STABLE AS $$
    SELECT p.prd_claveproducto, p.prd_descripcion, p.prd_ean, coalesce(sum(d.oed_cantidadrecibida), 0)::int
    FROM melvifen_ordenentradadetalle d
    JOIN melvifen_producto p ON p.id_producto = d.id_producto
    WHERE d.id_incidencia = trim(sp_MELVIFEN_EtiquetaEan.id_incidencia)
      AND coalesce(p.prd_ean, '') <> ''
    GROUP BY p.prd_claveproducto, p.prd_descripcion, p.prd_ean
    ORDER BY p.prd_claveproducto;
$$;

-- Datos de arranque (FH_TALRANO): el ticket 9001 con dos bultos y dos productos, con pedimento.
INSERT INTO fh_talrano.melvifen_producto (id_producto, prd_claveproducto, prd_descripcion, prd_ean) VALUES
    (9001, 'PRD9001', 'Blusa manga larga rosa talla M', '7501000900017'),
    (9002, 'PRD9002', 'Pantalón de mezclilla azul 32', '7501000900024')
ON CONFLICT DO NOTHING;

INSERT INTO fh_talrano.melvifen_ordenentrada (id_incidencia, oen_factura) VALUES
    ('9001', 'FAC-9001')
ON CONFLICT DO NOTHING;

INSERT INTO fh_talrano.melvifen_ordenentradadetalle (id_ordenentradadetalle, id_incidencia, id_producto, oed_carton,
    oed_cantidadrecibida, oed_po, oed_pedimento, oed_pedimentofecha, oed_pedimentoaduana) VALUES
    (9001, '9001', 9001, 'CJ9001', 12, 'PO-9001', '24 47 3807 4009001', '2024-05-10', '470'),
    (9002, '9001', 9002, 'CJ9001', 6, 'PO-9001', '24 47 3807 4009001', '2024-05-10', '470'),
    (9003, '9001', 9002, 'CJ9002', 4, 'PO-9001', '24 47 3807 4009001', '2024-05-10', '470')
ON CONFLICT DO NOTHING;

INSERT INTO fh_talrano.melvifen_gestionparametro (pag_parametro, pag_valor) VALUES
    ('ImpresoraPackingListPH', 'ZebraPackingList')
ON CONFLICT DO NOTHING;
