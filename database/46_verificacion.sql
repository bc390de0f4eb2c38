-- Verificación del etiquetado de un producto (MELVIFEN_Prc_Verificacion, clsMELVIFEN_Prc_ProductoVerificacion):
-- normas, precauciones, instrucciones de cuidado (símbolos), talla, marca, tipo de etiqueta e importador.
-- Tablas de la cuenta FH_LORRENIA; las funciones leen las de la cuenta de la sesión (search_path).

-- Los productos, su clasificación, las aduanas y las partidas de sus controles son los de la página de inicio
-- (40_inicio_wms.sql); los países, tallas, normas y tipos de norma, los de la clasificación (45_clasificacion.sql).
-- La blusa y el carrito se verifican desde el control CTL-6001 de la aduana del aeropuerto.

-- Catálogos de la verificación.
CREATE TABLE IF NOT EXISTS fh_lorrenia.melvifen_edadrecomendada (id_edadrecomendada int PRIMARY KEY);
ALTER TABLE fh_lorrenia.melvifen_edadrecomendada ADD COLUMN IF NOT EXISTS edr_descripcion varchar(100);

CREATE TABLE IF NOT EXISTS fh_lorrenia.melvifen_precaucionproducto (id_precaucion int PRIMARY KEY);
ALTER TABLE fh_lorrenia.melvifen_precaucionproducto ADD COLUMN IF NOT EXISTS prp_descripcion varchar(200);

CREATE TABLE IF NOT EXISTS fh_lorrenia.melvifen_caracteristicaselectronominales (id_caracteristicaselectronominales int PRIMARY KEY);
ALTER TABLE fh_lorrenia.melvifen_caracteristicaselectronominales ADD COLUMN IF NOT EXISTS cen_descripcion varchar(200);

-- Símbolos de cuidado de las prendas por tipo (clsMELVIFEN_InstruccionesCuidado.eTiposCuidado: 1 lavado,
-- 2 blanqueado, 3 secado, 4 planchado, 5 proceso profesional, 6 secado natural).
CREATE TABLE IF NOT EXISTS fh_lorrenia.melvifen_instruccioncuidado (id_instruccioncuidado int PRIMARY KEY);
ALTER TABLE fh_lorrenia.melvifen_instruccioncuidado
    ADD COLUMN IF NOT EXISTS id_tipocuidado int,
    ADD COLUMN IF NOT EXISTS inc_simbolo varchar(10),
    ADD COLUMN IF NOT EXISTS inc_descripcion varchar(200);

-- Lo verificado de cada producto, sus normas y sus precauciones.
ALTER TABLE fh_lorrenia.melvifen_productoverificacion
    ADD COLUMN IF NOT EXISTS id_personausuario int,
    ADD COLUMN IF NOT EXISTS id_talla int,
    ADD COLUMN IF NOT EXISTS pve_importador varchar(500),
    ADD COLUMN IF NOT EXISTS pve_marca varchar(100),
    ADD COLUMN IF NOT EXISTS pve_tallaextraordinaria varchar(50),
    ADD COLUMN IF NOT EXISTS pve_instruccionescuidadolavado int,
    ADD COLUMN IF NOT EXISTS pve_instruccionescuidadoplanchado int,
    ADD COLUMN IF NOT EXISTS pve_instruccionescuidadosecado int,
    ADD COLUMN IF NOT EXISTS pve_instruccionescuidadoblanqueado int,
    ADD COLUMN IF NOT EXISTS pve_instruccionescuidadoprocesoprofesional int,
    ADD COLUMN IF NOT EXISTS pve_instruccionescuidadosecadonatural int,
    ADD COLUMN IF NOT EXISTS pve_instruccionescuidadolibre varchar(500),
    ADD COLUMN IF NOT EXISTS pve_composicion varchar(500),
    ADD COLUMN IF NOT EXISTS pve_composicioncorte varchar(500),
    ADD COLUMN IF NOT EXISTS pve_descripcion varchar(500),
    ADD COLUMN IF NOT EXISTS pve_descripcionverificacion varchar(500),
    ADD COLUMN IF NOT EXISTS pve_contenido varchar(200),
    ADD COLUMN IF NOT EXISTS pve_ingredientes varchar(500),
    ADD COLUMN IF NOT EXISTS pve_edadrecomendada int,
    ADD COLUMN IF NOT EXISTS pve_caracteristicaselectronominales varchar(200),
    ADD COLUMN IF NOT EXISTS id_caracteristicaselectronominales int,
    ADD COLUMN IF NOT EXISTS id_tipoetiqueta int,
    ADD COLUMN IF NOT EXISTS id_tipoetiquetainsumos int,
    ADD COLUMN IF NOT EXISTS pve_forro varchar(200),
    ADD COLUMN IF NOT EXISTS pve_rellenoaplicacionsuela varchar(200),
    ADD COLUMN IF NOT EXISTS pve_precauciones int,
    ADD COLUMN IF NOT EXISTS pve_fecharegistro timestamp;

CREATE TABLE IF NOT EXISTS fh_lorrenia.melvifen_productoprecaucion (
    id_producto int NOT NULL,
    id_precaucion int NOT NULL,
    id_subprecaucion int NOT NULL DEFAULT 0,
    PRIMARY KEY (id_producto, id_precaucion, id_subprecaucion)
);

-- Combos (clsMELVIFEN_Combo_Extensiones): países (llamada por posición), tallas, normas, tipos de norma de
-- verificación, edad recomendada, precauciones, características electronominales e instrucciones de cuidado.

CREATE OR REPLACE FUNCTION public.sp_MELVIFEN_Cat_NormasConsulta(paracombo int DEFAULT 0)
RETURNS TABLE (ID_Norma int, Nom_Nombre varchar)
LANGUAGE sql STABLE AS $$
    SELECT n.id_norma, n.nom_nombre FROM melvifen_norma n ORDER BY n.nom_nombre;
$$;

CREATE OR REPLACE FUNCTION public.sp_MELVIFEN_Cat_TipoNormaVerificacion()
RETURNS TABLE (ID_TipoNorma int, Tno_Descripcion varchar)
LANGUAGE sql STABLE AS $$
    SELECT t.id_tiponorma, t.tno_descripcion FROM melvifen_tiponorma t WHERE t.tno_verificacion = 1 ORDER BY t.id_tiponorma;
$$;

CREATE OR REPLACE FUNCTION public.sp_MELVIFEN_ConsultaCatEdadRecomendada()
RETURNS TABLE (ID_EdadRecomendada int, Edr_Descripcion varchar)
LANGUAGE sql STABLE AS $$
    SELECT e.id_edadrecomendada, e.edr_descripcion FROM melvifen_edadrecomendada e ORDER BY e.id_edadrecomendada;
$$;

CREATE OR REPLACE FUNCTION public.sp_MELVIFEN_ConsultaCatPrecaucion()
RETURNS TABLE (ID_Precaucion int, Prp_Descripcion varchar)
LANGUAGE sql STABLE AS $$
    SELECT p.id_precaucion, p.prp_descripcion FROM melvifen_precaucionproducto p ORDER BY p.id_precaucion;
$$;

CREATE OR REPLACE FUNCTION public.sp_ConsultaCatCaracteristicasElectronominales()
RETURNS TABLE (ID_CaracteristicasElectronominales int, Cen_Descripcion varchar)
LANGUAGE sql STABLE AS $$
    SELECT c.id_caracteristicaselectronominales, c.cen_descripcion
    FROM melvifen_caracteristicaselectronominales c ORDER BY c.id_caracteristicaselectronominales;
$$;

CREATE OR REPLACE FUNCTION public.sp_MELVIFEN_InstruccionesCuidado_CargaCombo(id_tipocuidado int)
RETURNS TABLE (Id_InstruccionCuidado int, Simbolo varchar, DescripcionCuidado varchar)
LANGUAGE sql STABLE AS $$
    SELECT i.id_instruccioncuidado, i.inc_simbolo, i.inc_descripcion
    FROM melvifen_instruccioncuidado i
    WHERE i.id_tipocuidado = sp_MELVIFEN_InstruccionesCuidado_CargaCombo.id_tipocuidado
    ORDER BY i.id_instruccioncuidado;
$$;

-- Los datos de verificación del producto (con los de su clasificación).
CREATE OR REPLACE FUNCTION public.sp_MELVIFEN_VerificacionCabEdit2(prd_claveproducto varchar, factura varchar DEFAULT '')
RETURNS TABLE (ID_Producto int, "prd_Claveproducto" varchar, prd_SKU varchar, prd_EAN varchar,
    cla_Producto_DescripcionCliente varchar, cla_Producto_DescripcionWMS varchar, cla_Producto_DescripcionPedimento varchar,
    Pve_DescripcionVerificacion varchar, Imp_ORIGIN varchar, ID_PaisOrigenTrafico varchar, ID_PaisOrigenPrevio int,
    ID_Precauciones int, cla_ProductoPrimeraVez int, cla_ProductoExotico int, cla_Composicion varchar, Importador varchar,
    Pve_ComposicionCorte varchar, Pve_Contenido varchar, ID_Talla int, Pve_TallaExtraordinaria varchar, Pve_Marca varchar,
    ID_TipoEtiqueta int, ID_TipoEtiquetaInsumos int, Pve_InstruccionesCuidadoLavado int, Pve_InstruccionesCuidadoPlanchado int,
    Pve_InstruccionesCuidadoSecado int, Pve_InstruccionesCuidadoBlanqueado int, Pve_InstruccionesCuidadoProcesoProfesional int,
    Pvb_InstruccionesCuidadoSecadoNatural int, Pve_InstruccionesCuidadoLibre varchar, Pve_Forro varchar,
    Pve_RellenoAplicacionSuela varchar, ID_CaracteristicasElectronominales int, Pve_CaracteristicasElectronominales varchar,
    Pve_Ingredientes varchar, Pve_EdadRecomendada int, proad_PaisVendedor varchar, EstatusEtiqueta varchar, Usuario varchar,
    Pve_FechaRegistro timestamp)
LANGUAGE sql STABLE AS $$
    SELECT p.id_producto, p.prd_claveproducto, p.prd_sku, p.prd_ean,
        coalesce(nullif(v.pve_descripcion, ''), c.cla_producto_descripcioncliente, p.prd_descripcion),
        c.cla_producto_descripcionwms, c.cla_producto_descripcionpedimento,
        v.pve_descripcionverificacion, c.imp_origin, c.id_paisorigentrafico, c.id_paisorigenprevio,
        v.pve_precauciones, c.cla_productoprimeravez::int, c.cla_productoexotico::int,
        coalesce(nullif(v.pve_composicion, ''), c.cla_composicion), v.pve_importador,
        v.pve_composicioncorte, v.pve_contenido, v.id_talla, v.pve_tallaextraordinaria, v.pve_marca,
        v.id_tipoetiqueta, v.id_tipoetiquetainsumos, v.pve_instruccionescuidadolavado, v.pve_instruccionescuidadoplanchado,
        v.pve_instruccionescuidadosecado, v.pve_instruccionescuidadoblanqueado, v.pve_instruccionescuidadoprocesoprofesional,
        v.pve_instruccionescuidadosecadonatural, v.pve_instruccionescuidadolibre, v.pve_forro,
        v.pve_rellenoaplicacionsuela, v.id_caracteristicaselectronominales, v.pve_caracteristicaselectronominales,
        v.pve_ingredientes, v.pve_edadrecomendada, c.cla_paisvendedor,
        (CASE WHEN v.pve_fecharegistro IS NULL THEN 'Sin verificar' ELSE 'Verificado' END)::varchar,
        nullif(trim(coalesce(u.per_nombre, '') || ' ' || coalesce(u.per_paterno, '')), '')::varchar,
        v.pve_fecharegistro
    FROM melvifen_producto p
    LEFT JOIN melvifen_productoclasificacion c ON c.producto = p.id_producto
    LEFT JOIN melvifen_productoverificacion v ON v.producto = p.id_producto
    LEFT JOIN melvifen_persona u ON u.id_persona = v.id_personausuario
    WHERE p.id_producto = public.fn_MELVIFEN_ProductoPorClave(sp_MELVIFEN_VerificacionCabEdit2.prd_claveproducto);
$$;

-- Guarda (alta o cambio) lo verificado del producto.
CREATE OR REPLACE FUNCTION public.sp_MELVIFEN_ProductoVerificacion(id_productoverificacion int, claveproducto varchar,
    id_personausuario int, id_talla int, pve_importador varchar, pve_marca varchar, pve_tallaextraordinaria varchar,
    pve_instruccionescuidadolavado int, pve_instruccionescuidadoplanchado int, pve_instruccionescuidadosecado int,
    pve_instruccionescuidadoblanqueado int, pve_instruccionescuidadoprocesoprofesional int,
    pve_instruccionescuidadolibre varchar, pve_composicion varchar, pve_descripcion varchar,
    pve_descripcionverificacion varchar, pve_contenido varchar, pve_ingredientes varchar, pve_edadrecomendada int,
    pve_caracteristicaselectronominales varchar, id_tipoetiqueta int, id_tipoetiquetainsumos int, pve_forro varchar,
    pve_rellenoaplicacionsuela varchar, id_caracteristicaselectronominales int,
    pve_instruccionescuidadosecadonatural int DEFAULT NULL, pve_composicioncorte varchar DEFAULT '',
    pve_precauciones int DEFAULT NULL)
RETURNS TABLE (Error int, ErrorDesc varchar)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE
    vProducto int := public.fn_MELVIFEN_ProductoPorClave(claveproducto);
BEGIN
    IF vProducto IS NULL THEN
        RETURN QUERY SELECT 1, ('No existe el producto ' || coalesce(claveproducto, '') || '.')::varchar;
        RETURN;
    END IF;

    INSERT INTO melvifen_productoverificacion AS v (producto, id_personausuario, id_talla, pve_importador, pve_marca,
        pve_tallaextraordinaria, pve_instruccionescuidadolavado, pve_instruccionescuidadoplanchado,
        pve_instruccionescuidadosecado, pve_instruccionescuidadoblanqueado, pve_instruccionescuidadoprocesoprofesional,
        pve_instruccionescuidadosecadonatural, pve_instruccionescuidadolibre, pve_composicion, pve_composicioncorte,
        pve_descripcion, pve_descripcionverificacion, pve_contenido, pve_ingredientes, pve_edadrecomendada,
        pve_caracteristicaselectronominales, id_caracteristicaselectronominales, id_tipoetiqueta, id_tipoetiquetainsumos,
        pve_forro, pve_rellenoaplicacionsuela, pve_precauciones, pve_fecharegistro)
    VALUES (vProducto, id_personausuario, nullif(id_talla, -1), pve_importador, pve_marca,
        pve_tallaextraordinaria, nullif(pve_instruccionescuidadolavado, -1), nullif(pve_instruccionescuidadoplanchado, -1),
        nullif(pve_instruccionescuidadosecado, -1), nullif(pve_instruccionescuidadoblanqueado, -1),
        nullif(pve_instruccionescuidadoprocesoprofesional, -1), nullif(pve_instruccionescuidadosecadonatural, -1),
        pve_instruccionescuidadolibre, pve_composicion, pve_composicioncorte,
        pve_descripcion, pve_descripcionverificacion, pve_contenido, pve_ingredientes, nullif(pve_edadrecomendada, -1),
        pve_caracteristicaselectronominales, nullif(id_caracteristicaselectronominales, -1), nullif(id_tipoetiqueta, -1),
        nullif(id_tipoetiquetainsumos, -1), pve_forro, pve_rellenoaplicacionsuela, nullif(pve_precauciones, -1), now())
    ON CONFLICT (producto) DO UPDATE SET
        id_personausuario = EXCLUDED.id_personausuario, id_talla = EXCLUDED.id_talla,
        pve_importador = EXCLUDED.pve_importador, pve_marca = EXCLUDED.pve_marca,
        pve_tallaextraordinaria = EXCLUDED.pve_tallaextraordinaria,
        pve_instruccionescuidadolavado = EXCLUDED.pve_instruccionescuidadolavado,
        pve_instruccionescuidadoplanchado = EXCLUDED.pve_instruccionescuidadoplanchado,
        pve_instruccionescuidadosecado = EXCLUDED.pve_instruccionescuidadosecado,
        pve_instruccionescuidadoblanqueado = EXCLUDED.pve_instruccionescuidadoblanqueado,
        pve_instruccionescuidadoprocesoprofesional = EXCLUDED.pve_instruccionescuidadoprocesoprofesional,
        pve_instruccionescuidadosecadonatural = EXCLUDED.pve_instruccionescuidadosecadonatural,
        pve_instruccionescuidadolibre = EXCLUDED.pve_instruccionescuidadolibre,
        pve_composicion = EXCLUDED.pve_composicion, pve_composicioncorte = EXCLUDED.pve_composicioncorte,
        pve_descripcion = EXCLUDED.pve_descripcion, pve_descripcionverificacion = EXCLUDED.pve_descripcionverificacion,
        pve_contenido = EXCLUDED.pve_contenido, pve_ingredientes = EXCLUDED.pve_ingredientes,
        pve_edadrecomendada = EXCLUDED.pve_edadrecomendada,
        pve_caracteristicaselectronominales = EXCLUDED.pve_caracteristicaselectronominales,
        id_caracteristicaselectronominales = EXCLUDED.id_caracteristicaselectronominales,
        id_tipoetiqueta = EXCLUDED.id_tipoetiqueta, id_tipoetiquetainsumos = EXCLUDED.id_tipoetiquetainsumos,
        pve_forro = EXCLUDED.pve_forro, pve_rellenoaplicacionsuela = EXCLUDED.pve_rellenoaplicacionsuela,
        pve_precauciones = coalesce(EXCLUDED.pve_precauciones, v.pve_precauciones),
        pve_fecharegistro = EXCLUDED.pve_fecharegistro;

    RETURN QUERY SELECT 0, ''::varchar;
END $$;

-- Normas del producto: agregar una y quitar una.
CREATE OR REPLACE FUNCTION public.sp_MELVIFEN_NormasProducto(claveproducto varchar, id_tiponorma int, id_norma int,
    id_personausuario int DEFAULT 0)
RETURNS TABLE (Error int, ErrorDesc varchar)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE
    vProducto int := public.fn_MELVIFEN_ProductoPorClave(claveproducto);
BEGIN
    IF vProducto IS NULL THEN
        RETURN QUERY SELECT 1, ('No existe el producto ' || coalesce(claveproducto, '') || '.')::varchar;
    ELSIF EXISTS (SELECT 1 FROM melvifen_normaproducto np WHERE np.id_producto = vProducto AND np.id_norma = id_norma) THEN
        RETURN QUERY SELECT 1, 'La norma ya está asignada al producto.'::varchar;
    ELSE
        INSERT INTO melvifen_normaproducto (id_normaproducto, id_producto, id_tiponorma, id_norma, id_personausuario)
        SELECT coalesce(max(np.id_normaproducto), 0) + 1, vProducto, id_tiponorma, id_norma, id_personausuario
        FROM melvifen_normaproducto np;
        RETURN QUERY SELECT 0, ''::varchar;
    END IF;
END $$;

CREATE OR REPLACE FUNCTION public.sp_MELVIFEN_ActualizaNormaProducto(id_normaproducto int)
RETURNS TABLE (Error int, ErrorDesc varchar)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
    DELETE FROM melvifen_normaproducto np WHERE np.id_normaproducto = id_normaproducto;
    IF NOT FOUND THEN
        RETURN QUERY SELECT 1, 'La norma ya no está asignada al producto.'::varchar;
    ELSE
        RETURN QUERY SELECT 0, ''::varchar;
    END IF;
END $$;

-- Precauciones del producto: las que tiene, agregar una y quitar una.
CREATE OR REPLACE FUNCTION public.sp_MELVIFEN_ConsultaProductoPrecaucion(claveproducto varchar)
RETURNS TABLE (ID_Producto int, ID_Precaucion int, ID_SubPrecaucion int, Prp_Descripcion varchar)
LANGUAGE sql STABLE AS $$
    SELECT pp.id_producto, pp.id_precaucion, pp.id_subprecaucion, c.prp_descripcion
    FROM melvifen_productoprecaucion pp
    JOIN melvifen_precaucionproducto c ON c.id_precaucion = pp.id_precaucion
    WHERE pp.id_producto = public.fn_MELVIFEN_ProductoPorClave(sp_MELVIFEN_ConsultaProductoPrecaucion.claveproducto)
    ORDER BY c.prp_descripcion;
$$;

CREATE OR REPLACE FUNCTION public.sp_MELVIFEN_AltaProductoPrecaucion(claveproducto varchar, id_precaucion int)
RETURNS TABLE (Error int, ErrorDesc varchar)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE
    vProducto int := public.fn_MELVIFEN_ProductoPorClave(claveproducto);
BEGIN
    IF vProducto IS NULL THEN
        RETURN QUERY SELECT 1, ('No existe el producto ' || coalesce(claveproducto, '') || '.')::varchar;
        RETURN;
    END IF;
    INSERT INTO melvifen_productoprecaucion (id_producto, id_precaucion, id_subprecaucion)
    VALUES (vProducto, id_precaucion, 0) ON CONFLICT DO NOTHING;
    RETURN QUERY SELECT 0, ''::varchar;
END $$;

CREATE OR REPLACE FUNCTION public.sp_MELVIFEN_ActualizaProductoPrecaucion(id_producto int, id_precaucion int,
    id_subprecaucion int DEFAULT 0)
RETURNS TABLE (Error int, ErrorDesc varchar)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
    DELETE FROM melvifen_productoprecaucion pp
    WHERE pp.id_producto = id_producto AND pp.id_precaucion = id_precaucion AND pp.id_subprecaucion = id_subprecaucion;
    RETURN QUERY SELECT 0, ''::varchar;
END $$;

-- Agrega un valor a un catálogo de la verificación: 1 normas, 2 características electronominales.
CREATE OR REPLACE FUNCTION public.sp_MELVIFEN_AltaCatalogoVerificacion(id_tabla int, descripcion varchar)
RETURNS TABLE (Error int, ErrorDesc varchar)
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
BEGIN
    IF coalesce(trim(descripcion), '') = '' THEN
        RETURN QUERY SELECT 1, 'Debe indicar la descripción.'::varchar;
    ELSIF id_tabla = 1 THEN
        INSERT INTO melvifen_norma (id_norma, nom_nombre)
        SELECT coalesce(max(n.id_norma), 0) + 1, trim(descripcion) FROM melvifen_norma n;
        RETURN QUERY SELECT 0, ''::varchar;
    ELSIF id_tabla = 2 THEN
        INSERT INTO melvifen_caracteristicaselectronominales (id_caracteristicaselectronominales, cen_descripcion)
        SELECT coalesce(max(c.id_caracteristicaselectronominales), 0) + 1, trim(descripcion)
        FROM melvifen_caracteristicaselectronominales c;
        RETURN QUERY SELECT 0, ''::varchar;
    ELSE
        RETURN QUERY SELECT 1, 'Catálogo desconocido.'::varchar;
    END IF;
END $$;

-- Datos de arranque (FH_LORRENIA); países, tallas, normas y tipos de norma están en 45_clasificacion.sql.
INSERT INTO fh_lorrenia.melvifen_edadrecomendada (id_edadrecomendada, edr_descripcion) VALUES
    (6001, 'De 0 a 3 años'), (6002, 'De 3 años en adelante'), (6003, 'De 8 años en adelante'), (6004, 'Adultos')
ON CONFLICT DO NOTHING;

INSERT INTO fh_lorrenia.melvifen_precaucionproducto (id_precaucion, prp_descripcion) VALUES
    (6001, 'No se deje al alcance de los niños'), (6002, 'Contiene partes pequeñas'),
    (6003, 'Inflamable: manténgase lejos del fuego'), (6004, 'No apto para menores de 3 años')
ON CONFLICT DO NOTHING;

INSERT INTO fh_lorrenia.melvifen_caracteristicaselectronominales (id_caracteristicaselectronominales, cen_descripcion) VALUES
    (6001, '127 V ~ 60 Hz'), (6002, '5 V 1 A (USB)'), (6003, '3 V (2 pilas AA)')
ON CONFLICT DO NOTHING;

INSERT INTO fh_lorrenia.melvifen_instruccioncuidado (id_instruccioncuidado, id_tipocuidado, inc_simbolo, inc_descripcion) VALUES
    (6101, 1, '30', 'Lavar a máquina a 30 °C'), (6102, 1, '40', 'Lavar a máquina a 40 °C'),
    (6103, 1, 'MANO', 'Lavar a mano'), (6104, 1, 'X', 'No lavar'),
    (6201, 2, 'Δ', 'Se puede blanquear'), (6202, 2, 'Δ//', 'Blanquear solo sin cloro'), (6203, 2, 'ΔX', 'No blanquear'),
    (6301, 3, '□○•', 'Secar en secadora a temperatura baja'), (6302, 3, '□○••', 'Secar en secadora a temperatura normal'),
    (6303, 3, '□○X', 'No secar en secadora'),
    (6401, 4, '•', 'Planchar a baja temperatura (110 °C)'), (6402, 4, '••', 'Planchar a temperatura media (150 °C)'),
    (6403, 4, 'X', 'No planchar'),
    (6501, 5, '(A)', 'Lavado en seco con cualquier solvente'), (6502, 5, '(P)', 'Lavado en seco con percloroetileno'),
    (6503, 5, '○X', 'No lavar en seco'),
    (6601, 6, '□|', 'Secar colgado'), (6602, 6, '□—', 'Secar extendido'), (6603, 6, '□\', 'Secar a la sombra')
ON CONFLICT DO NOTHING;

INSERT INTO fh_lorrenia.melvifen_producto (id_producto, prd_claveproducto, prd_descripcion, prd_upc, prd_ean, prd_sku) VALUES
    (6001, 'BLU-6001', 'Blusa manga larga de algodón', '750100060001', '7501000600014', 'SKU-6001'),
    (6002, 'JUG-6002', 'Carrito de juguete de fricción', '750100060002', '7501000600021', 'SKU-6002'),
    (6003, 'LAM-6003', 'Lámpara de escritorio LED', '750100060003', '7501000600038', 'SKU-6003')
ON CONFLICT DO NOTHING;

INSERT INTO fh_lorrenia.melvifen_productoclasificacion (producto, cla_producto_descripcioncliente,
    cla_producto_descripcionwms, cla_producto_descripcionpedimento, cla_composicion, cla_productoprimeravez, cla_productoexotico,
    imp_origin, id_paisorigentrafico, id_paisorigenprevio, cla_paisvendedor) VALUES
    (6001, 'Blusa manga larga para dama', 'Blusa ML algodón', 'Blusa de tejido de punto de algodón para mujer',
        '100% algodón', true, false, 'CN', 'CHN', 6003, 'Estados Unidos'),
    (6002, 'Carrito de juguete', 'Carrito fricción', 'Juguete de plástico con ruedas',
        'Plástico ABS', false, false, 'CN', 'CHN', 6003, 'China'),
    (6003, 'Lámpara de escritorio', 'Lámpara LED', 'Lámpara eléctrica de mesa',
        'Aluminio y plástico', false, true, 'VN', 'VNM', 6004, 'Estados Unidos')
ON CONFLICT DO NOTHING;

CREATE SCHEMA IF NOT EXISTS fh_aduana_aicm;
INSERT INTO melvifen.melvifen_aduana VALUES
    (6001, 'Aeropuerto Internacional, Ciudad de México', '470', '0', 'FH_ADUANA_AICM')
ON CONFLICT DO NOTHING;

INSERT INTO melvifen.melvifen_controlpartida VALUES
    (6001, 'FH_ADUANA_AICM', 'FH_LORRENIA', 'CTL-6001', 'FAC-6001', 'BLU-6001', 'Blusa manga larga de algodón', 'CJ-6001', 48, 'C-01-01', '2026-09-21'),
    (6002, 'FH_ADUANA_AICM', 'FH_LORRENIA', 'CTL-6001', 'FAC-6001', 'JUG-6002', 'Carrito de juguete de fricción', 'CJ-6002', 24, 'C-01-02', '2026-09-21')
ON CONFLICT DO NOTHING;

-- La blusa ya verificada (con sus símbolos de cuidado) y con una norma de clasificación y una de verificación.
INSERT INTO fh_lorrenia.melvifen_productoverificacion (producto, id_personausuario, id_talla,
    pve_importador, pve_marca, pve_instruccionescuidadolavado, pve_instruccionescuidadoblanqueado,
    pve_instruccionescuidadosecado, pve_instruccionescuidadoplanchado, pve_instruccionescuidadoprocesoprofesional,
    pve_instruccionescuidadosecadonatural, pve_instruccionescuidadolibre, pve_descripcionverificacion, pve_contenido,
    id_tipoetiqueta, id_tipoetiquetainsumos, pve_fecharegistro) VALUES
    (6001, 102, 6002, 'Importadora Lorrenia SA de CV, RFC ILO010101AB1', 'Lorrenia', 6101, 6203, 6301, 6401, 6503,
        6601, 'Lavar por separado', 'Blusa manga larga', '1 pieza', 1, 1, '2026-01-15 10:30:00')
ON CONFLICT DO NOTHING;

INSERT INTO fh_lorrenia.melvifen_normaproducto (id_normaproducto, id_producto, id_tiponorma, id_norma, id_personausuario) VALUES
    (6001, 6001, 1, 6001, 101), (6002, 6001, 2, 6005, 102)
ON CONFLICT DO NOTHING;
